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
        /// The names of the product's own fields in the search index, which a specification type can't take.
        /// </summary>
        private static readonly string[] ReservedSpecificationTypes = { "name", "catalog", "vendor_name", "vendor_keywords", "short_name" };

        /// <summary>
        /// True when the file name ends with an image extension that the media server takes.
        /// </summary>
        public static bool IsAllowedImageType(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty);
            return ImageExtensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The URL with a query that changes with each call, so that a browser loads it again; an empty URL stays empty.
        /// </summary>
        public static string CacheBust(this string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            return url + (url.Contains("?") ? "&" : "?") + "v=" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whether a specification type can have this name: not empty and not one of the product's own search index fields.
        /// </summary>
        public static bool IsAllowedSpecificationType(string specificationType)
        {
            return !string.IsNullOrWhiteSpace(specificationType) && !ReservedSpecificationTypes.Contains(specificationType.Trim().ToLowerInvariant());
        }
    }
}
