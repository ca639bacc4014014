namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How much a match in a content property weighs in search, for a site (table content_relevancy).
    /// </summary>
    public class ContentRelevancy
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int? ContentPropertyId { get; set; }

        public string ContentPropertyName { get; set; }

        public int RelevancyScore { get; set; }

        public bool Enabled { get; set; }
    }
}
