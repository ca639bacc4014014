using System;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// The filters of the content-to-content list carried in one query string value (ctcp) to the management page and back:
    /// content type, associated content type, content id and associated content id, separated by underscores (empty: none).
    /// </summary>
    public class ContentToContentParameterHelper
    {
        private const char Separator = '_';

        public ContentType? ContentType { get; set; }

        public ContentType? AssociatedContentType { get; set; }

        public int? ContentId { get; set; }

        public int? AssociatedContentId { get; set; }

        /// <summary>
        /// The filters of a value that GetContentToContentParameterString made; parts that are missing or not numbers are null.
        /// </summary>
        public static ContentToContentParameterHelper GetContentToContentParameter(string parameter)
        {
            string[] parts = (parameter ?? string.Empty).Split(Separator);
            int? contentType = Part(parts, 0);
            int? associatedContentType = Part(parts, 1);
            return new ContentToContentParameterHelper
            {
                ContentType = contentType.HasValue ? (ContentType?)contentType.Value : null,
                AssociatedContentType = associatedContentType.HasValue ? (ContentType?)associatedContentType.Value : null,
                ContentId = Part(parts, 2),
                AssociatedContentId = Part(parts, 3)
            };
        }

        /// <summary>
        /// The query string value of the filters.
        /// </summary>
        public static string GetContentToContentParameterString(int? contentId, ContentType contentType, ContentType? associatedContentType, int? associatedContentId)
        {
            return string.Join(
                Separator.ToString(),
                ((int)contentType).ToString(CultureInfo.InvariantCulture),
                associatedContentType.HasValue ? ((int)associatedContentType.Value).ToString(CultureInfo.InvariantCulture) : string.Empty,
                contentId.HasValue ? contentId.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
                associatedContentId.HasValue ? associatedContentId.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
        }

        private static int? Part(string[] parts, int index)
        {
            int value;
            if (parts.Length > index && int.TryParse(parts[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return null;
        }
    }
}
