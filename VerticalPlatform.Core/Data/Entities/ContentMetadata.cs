namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The metadata (title, description, keywords, robots, referrer policy) of a content item (table content_metadata).
    /// </summary>
    public class ContentMetadata
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Keywords { get; set; }

        public string NoIndex { get; set; }

        public bool Enabled { get; set; }

        public MetaReferrerPolicyType ReferrerType { get; set; }
    }
}
