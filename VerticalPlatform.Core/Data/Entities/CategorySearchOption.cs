namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A search option that defines a generated category (table category_search_option).
    /// </summary>
    public class CategorySearchOption
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public int SearchOptionId { get; set; }
    }
}
