namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// The vendors of a search's products, best first (a terms aggregation on the manufacturer).
    /// </summary>
    public class VendorSearchResponse
    {
        public VendorAggregations Aggregations { get; } = new VendorAggregations();
    }
}
