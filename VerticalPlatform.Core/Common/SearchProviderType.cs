namespace VerticalPlatform.Core.Common
{
    /// <summary>
    /// The search engines that a public site can search with (site parameter SearchProviderType).
    /// </summary>
    public enum SearchProviderType
    {
        Solr = 1,
        Elastic = 2
    }
}
