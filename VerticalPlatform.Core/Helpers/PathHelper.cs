using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Helpers for file names and URLs of uploaded content.
    /// </summary>
    public static class PathHelper
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif" };

        /// <summary>
        /// The names of the product's own fields in the search index, which a specification type can't take.
        /// </summary>
        private static readonly string[] ReservedSpecificationTypes = { "name", "catalog", "vendor_name", "vendor_keywords", "short_name" };

        /// <summary>
        /// The URL with a query that changes with each call, so that a browser loads it again; an empty URL stays empty.
        /// </summary>
        public static string CacheBust(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }

            return url + (url.Contains("?") ? "&" : "?") + "v=" + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whether the file is an image of a type the site shows (jpg, jpeg, png, gif).
        /// </summary>
        public static bool IsAllowedImageType(string fileName)
        {
            return ImageExtensions.Contains((Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant());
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
