namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a product property adds to (or, missing, takes from) a product's completeness on a site (table product_completeness).
    /// </summary>
    public class ProductCompleteness
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentPropertyId { get; set; }

        public string ContentPropertyName { get; set; }

        public int CompletenessScore { get; set; }

        public int IncompletenessScore { get; set; }

        public bool Enabled { get; set; }
    }
}
