using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PageClickThrough entities.
    /// </summary>
    [Serializable]
    public class PageClickThroughCollection : EntityCollection<PageClickThrough>
    {
    }
}
