using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentToContent entities.
    /// </summary>
    [Serializable]
    public class ContentToContentCollection : EntityCollection<ContentToContent>
    {
    }
}
