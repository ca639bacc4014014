using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace VerticalPlatform.Caching
{
    /// <summary>
    /// The data that this web server caches: the items of the application's ASP.NET cache.
    /// </summary>
    public sealed class Cache
    {
        private static readonly Cache _instance = new Cache();

        private Cache()
        {
        }

        public static Cache Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Removes every cached item.
        /// </summary>
        public void Clear()
        {
            List<string> keys = new List<string>();
            foreach (DictionaryEntry item in HttpRuntime.Cache)
            {
                keys.Add((string)item.Key);
            }

            foreach (string key in keys)
            {
                HttpRuntime.Cache.Remove(key);
            }
        }
    }
}
