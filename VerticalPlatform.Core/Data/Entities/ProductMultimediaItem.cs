namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A multimedia item of a product (table product_multimedia_item) in the product's order.
    /// </summary>
    public class ProductMultimediaItem
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int SortOrder { get; set; }
    }
}
