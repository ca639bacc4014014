namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A factor of a product's completeness score (table product_completeness_factor): for a content (a category or a site), a factor content (a specification type, an article type or an instruction set) that adds CompletenessScore when a product has it and IncompletenessScore when not.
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
