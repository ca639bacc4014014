using System;
using System.Globalization;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Path and URL helpers.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// The URL with a query value that changes each time, so that a browser loads the (re-uploaded) file again.
        /// </summary>
        public static string CacheBust(string url)
        {
            return url + (url.Contains("?") ? "&" : "?") + "v=" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
        }
    }
}
