namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// A product found by a category search: its final score and its indexed fields.
    /// </summary>
    public class CategoryProductHitDocument
    {
        public double Score { get; set; }

        public CategoryProductDocument Fields { get; set; }
    }
}
