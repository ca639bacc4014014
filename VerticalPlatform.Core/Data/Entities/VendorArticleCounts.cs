using System;
using VerticalPlatform.Core.Data.Collections;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The articles of an article type that are associated with a vendor, and their count.
    /// </summary>
    [Serializable]
    public class VendorArticleCounts
    {
        public int ArticleTypeId { get; set; }

        public string ArticleTypeName { get; set; }

        public int ArticleCount { get; set; }

        public ArticleCollection Articles { get; set; } = new ArticleCollection();
    }
}
