namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The fixed URL of a content item (table fixed_url): the site's relative URL and the page that shows the item.
    /// </summary>
    public class FixedUrl
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public string Url { get; set; }

        public int PageId { get; set; }

        public string QueryString { get; set; }

        public bool IncludeInSitemap { get; set; }

        public bool Enabled { get; set; }
    }
}
