namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// A bucket of a terms aggregation: the term (a vendor id), the count of its products and the best score among them.
    /// </summary>
    public class TermBucket
    {
        public int Term { get; set; }

        public long DocCount { get; set; }

        public double MaxScore { get; set; }
    }
}
