namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// The aggregations of a vendor search.
    /// </summary>
    public class VendorAggregations
    {
        public TermsAggregate Vendors { get; } = new TermsAggregate();
    }
}
