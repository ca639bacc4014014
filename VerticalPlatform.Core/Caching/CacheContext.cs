using System.Web;

namespace VerticalPlatform.Core.Caching
{
    /// <summary>
    /// The cache context of a request: the key (the site's id) under which its cached data is kept.
    /// </summary>
    public class CacheContext
    {
        private const string ItemKey = "VerticalPlatform.Core.Caching.CacheContext";

        private CacheContext(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The request's cache context, or null before one is created.
        /// </summary>
        public static CacheContext Current
        {
            get { return HttpContext.Current == null ? null : HttpContext.Current.Items[ItemKey] as CacheContext; }
        }

        public string Key { get; private set; }

        public static void Create(string key)
        {
            HttpContext.Current.Items[ItemKey] = new CacheContext(key);
        }
    }
}
