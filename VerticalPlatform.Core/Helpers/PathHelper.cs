using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Checks on file names and paths.
    /// </summary>
    public static class PathHelper
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".gif", ".png", ".bmp" };

        /// <summary>
        /// True when the file name ends with an image extension that the media server takes.
        /// </summary>
        public static bool IsAllowedImageType(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty);
            return ImageExtensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The URL with a query value that changes each time, so that a browser loads the (re-uploaded) file again.
        /// </summary>
        public static string CacheBust(string url)
        {
            return url + (url.Contains("?") ? "&" : "?") + "v=" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
        }
    }
}
