using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A type of article of a site (table article_type).
    /// </summary>
    [Serializable]
    public class ArticleType
    {
        public int Id { get; set; }

        /// <summary>
        /// Each type belongs to the one site that SiteId names.
        /// </summary>
        public int SiteId { get; set; }

        public string ArticleTypeName { get; set; }

        public bool Enabled { get; set; }

        public bool ContentBased { get; set; }
    }
}
