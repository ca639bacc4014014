namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product's place in a category (table product_to_category).
    /// </summary>
    public class ProductCategory
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int CategoryId { get; set; }

        public bool Enabled { get; set; }
    }
}
