namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// A vendor of a product as the index holds it.
    /// </summary>
    public class ProductVendorDocument
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
