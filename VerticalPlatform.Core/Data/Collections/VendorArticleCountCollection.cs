using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of VendorArticleCounts entities.
    /// </summary>
    [Serializable]
    public class VendorArticleCountCollection : EntityCollection<VendorArticleCounts>
    {
    }
}
