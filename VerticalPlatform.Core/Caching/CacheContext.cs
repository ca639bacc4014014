using System.Web;

namespace VerticalPlatform.Core.Caching
{
    /// <summary>
    /// The cache region (a site) that the request works in; cached data are kept per region.
    /// </summary>
    public class CacheContext
    {
        private const string ItemKey = "VerticalPlatform.Core.Caching.CacheContext";

        public string Region { get; private set; }

        public static void Create(string region)
        {
            HttpContext.Current.Items[ItemKey] = new CacheContext { Region = region };
        }
    }
}
