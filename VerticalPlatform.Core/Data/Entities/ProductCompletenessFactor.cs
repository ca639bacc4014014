namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a product's completeness score counts, for a content (table product_completeness_factor).
    /// </summary>
    public class ProductCompletenessFactor
    {
        public int Id { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public ContentType FactorContentType { get; set; }

        public int FactorContentId { get; set; }

        public string FactorContentName { get; set; }

        public int CompletenessScore { get; set; }

        public int IncompletenessScore { get; set; }

        public bool Enabled { get; set; }
    }
}
