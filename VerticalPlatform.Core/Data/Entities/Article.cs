/*
 * Holds one article row as plain settable properties. Being [Serializable], it can travel inside
 * serialized objects that hold it.
 */
using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An article of a site (table article).
    /// </summary>
    [Serializable]
    public class Article
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Title { get; set; }

        public bool IsArticleTemplate { get; set; }

        public bool Enabled { get; set; }

        public int TypeId { get; set; }

        public string SubTitle { get; set; }

        public string ShortTitle { get; set; }

        public string Summary { get; set; }

        public string ThumbnailImageCode { get; set; }

        public bool IsExternal { get; set; }

        /// <summary>
        /// A nullable id that goes with IsExternal; the URL text itself is not held here.
        /// </summary>
        public int? ExternalUrlId { get; set; }

        public bool OpenInNewWindow { get; set; }

        public int? ArticleTemplateId { get; set; }

        public bool Published { get; set; }

        public bool Deleted { get; set; }

        /// <summary>
        /// DatePublished is required (not nullable), while StartDate and EndDate are optional. An
        /// unset DatePublished is DateTime.MinValue.
        /// </summary>
        public DateTime DatePublished { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int FeaturedIdentifier { get; set; }

        public bool ExcludeFromSearch { get; set; }

        public bool SearchContentModified { get; set; }

        /// <summary>
        /// Four 64-bit fields, each able to hold up to 64 bits; what each bit means is not defined
        /// here.
        /// </summary>
        public long Flag1 { get; set; }

        public long Flag2 { get; set; }

        public long Flag3 { get; set; }

        public long Flag4 { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
