using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of File entities.
    /// </summary>
    [Serializable]
    public class FileCollection : EntityCollection<File>
    {
    }
}
