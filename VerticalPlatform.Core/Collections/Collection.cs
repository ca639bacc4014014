using System;
using System.Collections.Generic;

namespace VerticalPlatform.Core.Collections
{
    /// <summary>
    /// A list of items that a service takes as a whole (e.g. the multimedia entries to save).
    /// </summary>
    [Serializable]
    public class Collection<T> : List<T>
    {
    }
}
