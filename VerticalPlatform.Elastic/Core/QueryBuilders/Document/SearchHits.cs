using System.Collections.Generic;

namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// The hits of a search (one page) and the count of all matches.
    /// </summary>
    public class SearchHits<T>
    {
        public long Total { get; set; }

        public List<T> Hits { get; } = new List<T>();
    }
}
