using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The fixed url of a content of a site (table fixed_url), e.g. of a page.
    /// </summary>
    [Serializable]
    public class FixedUrl
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public string Url { get; set; }

        public string QueryString { get; set; }

        public bool IncludeInSitemap { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// The page that shows the content at this URL.
        /// </summary>
        public int PageId { get; set; }
    }
}
