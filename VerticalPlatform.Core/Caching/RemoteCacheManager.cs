using System.Collections.Concurrent;

namespace VerticalPlatform.Core.Caching
{
    /// <summary>
    /// The caches that the platform keeps beside the database server for its sites: cached data, the minifier's output
    /// (scripts and style sheets) and each site's site map builder. No cache server runs here: they are kept in this process.
    /// </summary>
    public class RemoteCacheManager
    {
        private static readonly ConcurrentDictionary<string, object> DataCache = new ConcurrentDictionary<string, object>();
        private static readonly ConcurrentDictionary<string, string> MinifierOutputCache = new ConcurrentDictionary<string, string>();
        private static readonly ConcurrentDictionary<int, object> SiteMapBuilders = new ConcurrentDictionary<int, object>();

        public void ClearCache()
        {
            DataCache.Clear();
        }

        public void ClearMinifierOutputCache()
        {
            MinifierOutputCache.Clear();
        }

        /// <summary>
        /// Drops the site's site map builder; the site builds it again when next asked.
        /// </summary>
        public void RemoveSiteMapBuilder(int siteId)
        {
            object builder;
            SiteMapBuilders.TryRemove(siteId, out builder);
        }

        public void ClearSiteMapBuilders()
        {
            SiteMapBuilders.Clear();
        }
    }
}
