using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// What all content items share: their parameters, metadata and associations with other content items (content to content).
    /// </summary>
    public class ContentService
    {
        private const string ContentToContentColumns =
            "SELECT content_to_content_id, site_id, content_type_id, content_id, associated_site_id, associated_content_type_id, associated_content_id, sort_order, enabled " +
            "FROM content_to_content";

        /// <summary>
        /// The content item's parameter of that kind, or null.
        /// </summary>
        public ContentParameter GetContentParameterByContentIdParameterType(ContentType contentType, int contentId, string parameterType)
        {
            return DataAccess.QuerySingle(
                "SELECT content_parameter_id, content_type_id, content_id, parameter_type, parameter_value, enabled FROM content_parameter " +
                "WHERE content_type_id = @contentType AND content_id = @contentId AND parameter_type = @parameterType",
                new { contentType = (int)contentType, contentId, parameterType },
                r => new ContentParameter
                {
                    Id = r.Get<int>("content_parameter_id"),
                    ContentTypeId = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    ContentParameterType = r.Get<string>("parameter_type"),
                    ContentParameterValue = r.Get<string>("parameter_value"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// Adds or updates the content item's parameter (one of each kind a content item).
        /// </summary>
        public void SaveContentParameter(ContentParameter contentParameter)
        {
            contentParameter.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO content_parameter (content_type_id, content_id, parameter_type, parameter_value, enabled) VALUES (@contentType, @contentId, @parameterType, @value, @enabled) " +
                "ON CONFLICT (content_type_id, content_id, parameter_type) DO UPDATE SET parameter_value = EXCLUDED.parameter_value, enabled = EXCLUDED.enabled " +
                "RETURNING content_parameter_id",
                new
                {
                    contentType = (int)contentParameter.ContentTypeId,
                    contentId = contentParameter.ContentId,
                    parameterType = contentParameter.ContentParameterType,
                    value = contentParameter.ContentParameterValue,
                    enabled = contentParameter.Enabled
                });
        }

        /// <summary>
        /// The site's associations from items of the content type (of that id when given) to items of the associated type (any when null).
        /// </summary>
        public ContentToContentCollection GetContentToContentByContentTypes(int siteId, ContentType contentType, ContentType? associatedContentType, int? contentId)
        {
            return QueryContentToContent(
                "WHERE site_id = @siteId AND content_type_id = @contentType AND (@associatedType::integer IS NULL OR associated_content_type_id = @associatedType) " +
                "AND (@contentId::integer IS NULL OR content_id = @contentId) ORDER BY sort_order, content_to_content_id",
                new { siteId, contentType = (int)contentType, associatedType = (int?)associatedContentType, contentId });
        }

        private static ContentToContentCollection QueryContentToContent(string where, object args)
        {
            ContentToContentCollection associations = new ContentToContentCollection { TotalCount = 0 };
            associations.AddRange(DataAccess.Query(ContentToContentColumns + " " + where, args, ReadContentToContent));
            associations.TotalCount = associations.Count;
            return associations;
        }

        private static ContentToContent ReadContentToContent(IDataRecord record)
        {
            return new ContentToContent
            {
                Id = record.Get<int>("content_to_content_id"),
                SiteId = record.Get<int>("site_id"),
                ContentType = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                AssociatedSiteId = record.Get<int>("associated_site_id"),
                AssociatedContentType = (ContentType)record.Get<int>("associated_content_type_id"),
                AssociatedContentId = record.Get<int>("associated_content_id"),
                SortOrder = record.Get<int>("sort_order"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
