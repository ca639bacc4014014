using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Page entities.
    /// </summary>
    [Serializable]
    public class PageCollection : EntityCollection<Page>
    {
    }
}
