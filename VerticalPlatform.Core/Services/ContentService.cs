using System;
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Reporting;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Content items' metadata and their relations.
    /// </summary>
    public class ContentService
    {
        private const string ContentToContentColumns =
            "SELECT content_to_content_id, site_id, content_type_id, content_id, associated_site_id, associated_content_type_id, associated_content_id, sort_order, enabled " +
            "FROM content_to_content";

        /// <summary>
        /// The rows startRow to endRow (1-based) of the content metadata of the site and content type (null: all), with the
        /// count of all rows.
        /// </summary>
        public ContentMetadataRecordCollection GetContentMetadataInformation(int? siteId, int? contentTypeId, int startRow, int endRow)
        {
            var args = new { siteId, contentTypeId, offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            const string Where =
                " FROM content_metadata m JOIN site s ON s.site_id = m.site_id " +
                "WHERE m.enabled AND (@siteId::integer IS NULL OR m.site_id = @siteId::integer) AND (@contentTypeId::integer IS NULL OR m.content_type_id = @contentTypeId::integer)";

            ContentMetadataRecordCollection records = new ContentMetadataRecordCollection();
            records.AddRange(DataAccess.Query(
                "SELECT s.site_name, m.content_type_id, m.content_id, m.title, m.description, m.keywords" + Where +
                " ORDER BY s.site_name, m.content_type_id, m.content_id OFFSET @offset LIMIT @count",
                args,
                r => new ContentMetadataRecord
                {
                    SiteName = r.Get<string>("site_name"),
                    ContentType = ((ContentType)r.Get<int>("content_type_id")).ToString(),
                    ContentId = r.Get<int>("content_id"),
                    Title = r.Get<string>("title"),
                    Description = r.Get<string>("description"),
                    Keywords = r.Get<string>("keywords")
                }));
            records.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*)" + Where, args));
            return records;
        }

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
