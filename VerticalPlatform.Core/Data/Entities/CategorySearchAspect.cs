namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A search aspect of a search category (table category_search_aspect): a named part of the product data that a search can be limited to.
    /// </summary>
    public class CategorySearchAspect
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public string AspectName { get; set; }

        public string PrefixText { get; set; }

        public string SuffixText { get; set; }

        public bool Enabled { get; set; }
    }
}
