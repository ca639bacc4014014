namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// The hits of a search, with the count of all matches.
    /// </summary>
    public class SearchResponse<T>
    {
        public SearchHits<T> Hits { get; } = new SearchHits<T>();
    }
}
