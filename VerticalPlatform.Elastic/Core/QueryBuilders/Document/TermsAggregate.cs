using System.Collections.Generic;

namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// The buckets of a terms aggregation.
    /// </summary>
    public class TermsAggregate
    {
        public List<TermBucket> Buckets { get; } = new List<TermBucket>();
    }
}
