using System.Data;
using System.Linq;
using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities.Reporting;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Content items' metadata and their relations.
    /// </summary>
    public class ContentService
    {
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


        private const string ContentToContentColumns =
            "SELECT content_to_content_id, site_id, content_type_id, content_id, associated_site_id, associated_content_type_id, " +
            "associated_content_id, sort_order, enabled FROM content_to_content";

        /// <summary>
        /// The name (title) of a content item, or null when there is none.
        /// </summary>
        public string GetContentName(ContentType contentType, int contentId)
        {
            string sql;
            switch (contentType)
            {
                case ContentType.Article:
                    sql = "SELECT article_title FROM article WHERE article_id = @contentId";
                    break;
                case ContentType.ArticleType:
                    sql = "SELECT article_type FROM article_type WHERE article_type_id = @contentId";
                    break;
                case ContentType.Category:
                case ContentType.Catalog:
                    sql = "SELECT category_name FROM category WHERE category_id = @contentId";
                    break;
                case ContentType.Product:
                    sql = "SELECT product_name FROM product WHERE product_id = @contentId";
                    break;
                case ContentType.SearchGroup:
                    sql = "SELECT search_group_name FROM search_group WHERE search_group_id = @contentId";
                    break;
                case ContentType.SearchOption:
                    sql = "SELECT search_option_name FROM search_option WHERE search_option_id = @contentId";
                    break;
                case ContentType.SpecificationType:
                case ContentType.Specification:
                    sql = "SELECT spec_type FROM specification_type WHERE specification_type_id = @contentId";
                    break;
                default:
                    return null;
            }

            return DataAccess.ExecuteScalar(sql, new { contentId }) as string;
        }

        /// <summary>
        /// The content item of an entity type (an article), or null.
        /// </summary>
        public EntityBase GetEntity(ContentType contentType, int contentId)
        {
            return contentType == ContentType.Article ? new ArticleService().GetArticle(contentId) : null;
        }

        /// <summary>
        /// The content item's metadata, or null.
        /// </summary>
        public ContentMetadata GetContentMetadata(int contentTypeId, int contentId)
        {
            return DataAccess.QuerySingle(
                "SELECT content_metadata_id, site_id, content_type_id, content_id, title, description, keywords, no_index, enabled " +
                "FROM content_metadata WHERE content_type_id = @contentTypeId AND content_id = @contentId",
                new { contentTypeId, contentId },
                r => new ContentMetadata
                {
                    Id = r.Get<int>("content_metadata_id"),
                    SiteId = r.Get<int>("site_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    Title = r.Get<string>("title"),
                    Description = r.Get<string>("description"),
                    Keywords = r.Get<string>("keywords"),
                    NoIndex = r.Get<string>("no_index"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// Saves the metadata (one for a content item); Id is set to the row's.
        /// </summary>
        public void SaveContentMetadata(ContentMetadata metadata)
        {
            metadata.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO content_metadata (site_id, content_type_id, content_id, title, description, keywords, no_index, enabled) " +
                "VALUES (@SiteId, @ContentType, @ContentId, @Title, @Description, @Keywords, @NoIndex, @Enabled) ON CONFLICT (content_type_id, content_id) " +
                "DO UPDATE SET site_id = excluded.site_id, title = excluded.title, description = excluded.description, keywords = excluded.keywords, " +
                "no_index = excluded.no_index, enabled = excluded.enabled RETURNING content_metadata_id",
                new { metadata.SiteId, ContentType = (int)metadata.ContentType, metadata.ContentId, metadata.Title, metadata.Description, metadata.Keywords, metadata.NoIndex, metadata.Enabled });
        }

        /// <summary>
        /// The associations of content of a type (ContentType.Manual: of any type) with the associated content item.
        /// </summary>
        public ContentToContentCollection GetContentToContentByContentTypesAssociatedContentId(ContentType contentType, ContentType associatedContentType, int associatedContentId)
        {
            ContentToContentCollection associations = new ContentToContentCollection();
            associations.AddRange(DataAccess.Query(
                ContentToContentColumns + " WHERE associated_content_type_id = @associatedType AND associated_content_id = @associatedContentId " +
                "AND (@contentType = @manual OR content_type_id = @contentType) ORDER BY sort_order, content_to_content_id",
                new { associatedType = (int)associatedContentType, associatedContentId, contentType = (int)contentType, manual = (int)ContentType.Manual },
                ReadContentToContent));
            return associations;
        }

        /// <summary>
        /// Inserts the association (Id 0; Id is set to the new row's) or updates it.
        /// </summary>
        public void SaveContentToContent(ContentToContent association)
        {
            var args = new
            {
                association.Id,
                association.SiteId,
                ContentType = (int)association.ContentType,
                association.ContentId,
                association.AssociatedSiteId,
                AssociatedContentType = (int)association.AssociatedContentType,
                association.AssociatedContentId,
                association.SortOrder,
                association.Enabled
            };
            if (association.Id == 0)
            {
                association.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO content_to_content (site_id, content_type_id, content_id, associated_site_id, associated_content_type_id, associated_content_id, " +
                    "sort_order, enabled) VALUES (@SiteId, @ContentType, @ContentId, @AssociatedSiteId, @AssociatedContentType, @AssociatedContentId, @SortOrder, " +
                    "@Enabled) RETURNING content_to_content_id",
                    args);
            }
            else
            {
                DataAccess.Execute("UPDATE content_to_content SET sort_order = @SortOrder, enabled = @Enabled WHERE content_to_content_id = @Id", args);
            }
        }

        public void DeleteContentToContent(int contentToContentId)
        {
            DataAccess.Execute("DELETE FROM content_to_content WHERE content_to_content_id = @contentToContentId", new { contentToContentId });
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

        /// <summary>
        /// The parameters of a content item.
        /// </summary>
        public ContentParameterCollection GetContentParameters(ContentType contentType, int contentId)
        {
            ContentParameterCollection parameters = new ContentParameterCollection();
            parameters.AddRange(DataAccess.Query(
                ContentParameterColumns + " WHERE content_type_id = @contentType AND content_id = @contentId ORDER BY content_parameter_id",
                new { contentType = (int)contentType, contentId },
                ReadContentParameter));
            return parameters;
        }

        /// <summary>
        /// The content item's parameter of the type, or null.
        /// </summary>
        public ContentParameter GetContentParameterByContentIdParameterType(ContentType contentType, int contentId, string parameterType)
        {
            return DataAccess.QuerySingle(
                ContentParameterColumns + " WHERE content_type_id = @contentType AND content_id = @contentId AND content_parameter_type = @parameterType",
                new { contentType = (int)contentType, contentId, parameterType },
                ReadContentParameter);
        }

        /// <summary>
        /// Saves the parameter (one of each type a content item).
        /// </summary>
        public void SaveContentParameter(ContentParameter parameter)
        {
            parameter.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO content_parameter (content_type_id, content_id, content_parameter_type, content_parameter_value, enabled) " +
                "VALUES (@ContentTypeId, @ContentId, @ContentParameterType, @ContentParameterValue, @Enabled) " +
                "ON CONFLICT (content_type_id, content_id, content_parameter_type) DO UPDATE SET content_parameter_value = excluded.content_parameter_value, " +
                "enabled = excluded.enabled RETURNING content_parameter_id",
                new { ContentTypeId = (int)parameter.ContentTypeId, parameter.ContentId, parameter.ContentParameterType, parameter.ContentParameterValue, parameter.Enabled });
        }

        /// <summary>
        /// Makes the content item's parameters those of the list.
        /// </summary>
        public void SaveContentParameters(ContentType contentType, int contentId, ContentParameterCollection parameters)
        {
            DataAccess.Execute(
                "DELETE FROM content_parameter WHERE content_type_id = @contentType AND content_id = @contentId AND NOT (content_parameter_type = ANY (@keep))",
                new { contentType = (int)contentType, contentId, keep = parameters.Select(p => p.ContentParameterType).ToArray() });
            foreach (ContentParameter parameter in parameters)
            {
                parameter.ContentTypeId = contentType;
                parameter.ContentId = contentId;
                this.SaveContentParameter(parameter);
            }
        }

        private const string ContentParameterColumns =
            "SELECT content_parameter_id, content_type_id, content_id, content_parameter_type, content_parameter_value, enabled FROM content_parameter";

        private static ContentParameter ReadContentParameter(IDataRecord record)
        {
            return new ContentParameter
            {
                Id = record.Get<int>("content_parameter_id"),
                ContentTypeId = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                ContentParameterType = record.Get<string>("content_parameter_type"),
                ContentParameterValue = record.Get<string>("content_parameter_value"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
