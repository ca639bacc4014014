using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Reporting;
using VerticalPlatform.Core.Data.Entities.Settings;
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
        /// Rows are read by column name, so the order of this list does not matter. Callers append
        /// their WHERE after it.
        /// </summary>
        private const string ContentToContentColumns =
            "SELECT content_to_content_id, site_id, content_type_id, content_id, associated_site_id, associated_content_type_id, associated_content_id, sort_order, enabled " +
            "FROM content_to_content";

        /// <summary>
        /// The rows startRow to endRow (1-based) of the content metadata of the site and content type (null: all), with the
        /// count of all rows.
        /// </summary>
        public ContentMetadataRecordCollection GetContentMetadataInformation(int? siteId, int? contentTypeId, int startRow, int endRow)
        {
            // Converts 1-based inclusive rows to OFFSET and LIMIT. For example, rows 11 to 20 give
            // offset 10, count 10. An endRow below startRow gives count 0 and no rows, but the
            // total is still counted.
            var args = new { siteId, contentTypeId, offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            // The same filter text feeds the page query and the count, so TotalCount counts
            // exactly the rows that are being paged. The ::integer casts give a null parameter a
            // type, so "IS NULL" can be evaluated.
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
            // PostgreSQL returns count(*) as bigint. Convert.ToInt32 handles the boxed long, which
            // a plain (int) cast would not.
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
                ReadContentParameter);
        }

        /// <summary>
        /// Adds or updates the content item's parameter (one of each kind a content item).
        /// </summary>
        public void SaveContentParameter(ContentParameter contentParameter)
        {
            // The conflict key allows one row per item and parameter_type. RETURNING gives the
            // existing row's id on update, so Id is always set.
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
            // This query is not paged, so the total is simply the number of rows read.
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

        #region Content associations

        /// <summary>
        /// The association, or null.
        /// </summary>
        public ContentToContent GetContentToContent(int contentToContentId)
        {
            return DataAccess.QuerySingle(ContentToContentColumns + " WHERE content_to_content_id = @contentToContentId", new { contentToContentId }, ReadContentToContent);
        }

        /// <summary>
        /// The site's association of the content item with the associated item, or null.
        /// </summary>
        public ContentToContent GetContentToContent(ContentType contentType, int contentId, ContentType associatedContentType, int associatedContentId, int siteId)
        {
            return DataAccess.QuerySingle(
                ContentToContentColumns + " WHERE site_id = @siteId AND content_type_id = @contentType AND content_id = @contentId " +
                "AND associated_content_type_id = @associatedType AND associated_content_id = @associatedContentId",
                new { siteId, contentType = (int)contentType, contentId, associatedType = (int)associatedContentType, associatedContentId },
                ReadContentToContent);
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's associations from items of the content type (of that id when given) to items
        /// of the associated type (any when null; of that id when given), with the count of all in TotalCount.
        /// </summary>
        public ContentToContentCollection GetContentToContentByContentTypes(int siteId, ContentType contentType, ContentType? associatedContentType, int? contentId,
            int? associatedContentId, int pageIndex, int pageSize)
        {
            const string Where =
                " WHERE site_id = @siteId AND content_type_id = @contentType AND (@associatedType::integer IS NULL OR associated_content_type_id = @associatedType) " +
                "AND (@contentId::integer IS NULL OR content_id = @contentId) AND (@associatedContentId::integer IS NULL OR associated_content_id = @associatedContentId)";
            var args = new
            {
                siteId,
                contentType = (int)contentType,
                associatedType = (int?)associatedContentType,
                contentId,
                associatedContentId,
                skip = (Math.Max(pageIndex, 1) - 1) * pageSize,
                pageSize
            };
            return QueryContentToContentPage(Where, args);
        }

        /// <summary>
        /// One page (1-based pageIndex) of the associations that the content item takes part in, on either side, with the count of
        /// all in TotalCount.
        /// </summary>
        public ContentToContentCollection GetContentToContentAssociationByContentTypeContentId(ContentType contentType, int contentId, int pageIndex, int pageSize)
        {
            const string Where =
                " WHERE (content_type_id = @contentType AND content_id = @contentId) OR (associated_content_type_id = @contentType AND associated_content_id = @contentId)";
            return QueryContentToContentPage(Where, new { contentType = (int)contentType, contentId, skip = (Math.Max(pageIndex, 1) - 1) * pageSize, pageSize });
        }

        /// <summary>
        /// The associations with the associated item from content of the type (any when null), on the site when given.
        /// </summary>
        public ContentToContentCollection GetContentToContentByContentTypesAssociatedContentId(ContentType? contentType, ContentType associatedContentType, int associatedContentId,
            int? siteId)
        {
            return QueryContentToContent(
                "WHERE associated_content_type_id = @associatedType AND associated_content_id = @associatedContentId " +
                "AND (@contentType::integer IS NULL OR content_type_id = @contentType) AND (@siteId::integer IS NULL OR site_id = @siteId) ORDER BY sort_order, content_to_content_id",
                new { associatedType = (int)associatedContentType, associatedContentId, contentType = (int?)contentType, siteId });
        }

        /// <summary>
        /// The associations with the associated item from content of the type (ContentType.Manual: of any type), on any site.
        /// </summary>
        public ContentToContentCollection GetContentToContentByContentTypesAssociatedContentId(ContentType contentType, ContentType associatedContentType, int associatedContentId)
        {
            // ContentType.Manual is the wildcard here: it becomes null, which drops the content
            // type filter. The site filter is always dropped.
            return this.GetContentToContentByContentTypesAssociatedContentId(contentType == ContentType.Manual ? (ContentType?)null : contentType, associatedContentType,
                associatedContentId, null);
        }

        /// <summary>
        /// The site's associations from the content items (ids separated by commas) of the type to items of the associated type.
        /// </summary>
        public ContentToContentCollection GetContentToContentCollection(ContentType contentType, ContentType associatedContentType, string contentId, int siteId)
        {
            return QueryContentToContent(
                "WHERE site_id = @siteId AND content_type_id = @contentType AND content_id = ANY (@contentIds) AND associated_content_type_id = @associatedType " +
                "ORDER BY sort_order, content_to_content_id",
                new { siteId, contentType = (int)contentType, contentIds = ParseIds(contentId), associatedType = (int)associatedContentType });
        }

        /// <summary>
        /// The site's associations from the content item to the items (ids separated by commas) of the associated type.
        /// </summary>
        public ContentToContentCollection GetContentToContentCollection(ContentType contentType, int contentId, ContentType associatedContentType, string associatedContentId,
            int siteId)
        {
            return QueryContentToContent(
                "WHERE site_id = @siteId AND content_type_id = @contentType AND content_id = @contentId AND associated_content_type_id = @associatedType " +
                "AND associated_content_id = ANY (@associatedIds) ORDER BY sort_order, content_to_content_id",
                new { siteId, contentType = (int)contentType, contentId, associatedType = (int)associatedContentType, associatedIds = ParseIds(associatedContentId) });
        }

        /// <summary>
        /// Inserts the association (Id 0; Id is set to the new row's) or updates it; an association that the site already has is
        /// refused with a ConstraintException.
        /// </summary>
        public void SaveContentToContent(ContentToContent contentToContent)
        {
            var args = new
            {
                id = contentToContent.Id,
                siteId = contentToContent.SiteId,
                contentType = (int)contentToContent.ContentType,
                contentId = contentToContent.ContentId,
                associatedSiteId = contentToContent.AssociatedSiteId,
                associatedType = (int)contentToContent.AssociatedContentType,
                associatedContentId = contentToContent.AssociatedContentId,
                sortOrder = contentToContent.SortOrder,
                enabled = contentToContent.Enabled
            };
            // Only an Id above 0 updates. Zero or a negative Id inserts and takes the new id. An
            // update whose Id matches no row changes nothing and raises nothing.
            if (contentToContent.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE content_to_content SET site_id = @siteId, content_type_id = @contentType, content_id = @contentId, associated_site_id = @associatedSiteId, " +
                    "associated_content_type_id = @associatedType, associated_content_id = @associatedContentId, sort_order = @sortOrder, enabled = @enabled " +
                    "WHERE content_to_content_id = @id",
                    args);
            }
            else
            {
                contentToContent.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO content_to_content (site_id, content_type_id, content_id, associated_site_id, associated_content_type_id, associated_content_id, sort_order, enabled) " +
                    "VALUES (@siteId, @contentType, @contentId, @associatedSiteId, @associatedType, @associatedContentId, @sortOrder, @enabled) RETURNING content_to_content_id",
                    args);
            }
        }

        /// <summary>
        /// Deletes the association with its settings.
        /// </summary>
        public void DeleteContentToContentById(int contentToContentId)
        {
            // The settings go first, so no setting is left pointing at a removed association row.
            DataAccess.Execute(
                "DELETE FROM content_to_content_setting WHERE content_to_content_id = @contentToContentId; " +
                "DELETE FROM content_to_content WHERE content_to_content_id = @contentToContentId",
                new { contentToContentId });
        }

        /// <summary>
        /// Marks the associated articles (either side) for the search index to take again.
        /// </summary>
        public void UpdateSearchContentModifiedData(int contentToContentId)
        {
            // This reads the association row, so it must run before DeleteContentToContentById;
            // once the row is gone nothing is marked. UNION takes the article on either side. An
            // association with no Article side marks nothing.
            DataAccess.Execute(
                "UPDATE article SET search_content_modified = TRUE WHERE article_id IN (" +
                "SELECT content_id FROM content_to_content WHERE content_to_content_id = @contentToContentId AND content_type_id = @article UNION " +
                "SELECT associated_content_id FROM content_to_content WHERE content_to_content_id = @contentToContentId AND associated_content_type_id = @article)",
                new { contentToContentId, article = (int)ContentType.Article });
        }

        /// <summary>
        /// The association's setting of that name, or null.
        /// </summary>
        public ContentToContentSetting GetContentToContentSetting(int contentToContentId, string settingName)
        {
            return DataAccess.QuerySingle(
                ContentToContentSettingColumns + " WHERE content_to_content_id = @contentToContentId AND setting_name = @settingName",
                new { contentToContentId, settingName },
                ReadContentToContentSetting);
        }

        /// <summary>
        /// Adds or updates the association's setting (one of a name an association); Id is set to the row's.
        /// </summary>
        public void SaveContentToContentSetting(ContentToContentSetting setting)
        {
            // A null SettingValue is stored as an empty string. The conflict key allows one
            // setting per association and name.
            setting.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO content_to_content_setting (content_to_content_id, setting_name, setting_value, enabled) VALUES (@contentToContentId, @name, @value, @enabled) " +
                "ON CONFLICT (content_to_content_id, setting_name) DO UPDATE SET setting_value = EXCLUDED.setting_value, enabled = EXCLUDED.enabled " +
                "RETURNING content_to_content_setting_id",
                new { contentToContentId = setting.ContentToContentId, name = setting.SettingName, value = setting.SettingValue ?? string.Empty, enabled = setting.Enabled });
        }

        /// <summary>
        /// Only the setting's Id is used.
        /// </summary>
        public void DeleteContentToContentSetting(ContentToContentSetting setting)
        {
            DataAccess.Execute("DELETE FROM content_to_content_setting WHERE content_to_content_setting_id = @id", new { id = setting.Id });
        }

        /// <summary>
        /// The name of a content item of a type that has a table, or null (no such item, or a type without one).
        /// </summary>
        public string GetContentName(ContentType contentType, int contentId)
        {
            string[] table = ContentTable(contentType);
            // The table and column names come only from the fixed entries in ContentTable; the id
            // goes in as a parameter. "as string" yields null for no row or a NULL name.
            return table == null ? null : DataAccess.ExecuteScalar("SELECT " + table[2] + " FROM " + table[0] + " WHERE " + table[1] + " = @contentId", new { contentId }) as string;
        }

        /// <summary>
        /// The content item's name with its site (one entry), or none for a type without a table.
        /// </summary>
        public IDictionary<string, int> GetContentNameAndSiteId(ContentType contentType, int contentId)
        {
            Dictionary<string, int> nameAndSiteId = new Dictionary<string, int>();
            string name = this.GetContentName(contentType, contentId);
            if (name != null)
            {
                // When the name is found but the site is not, the entry's site is 0.
                nameAndSiteId[name] = this.GetAssociatedContentSiteId(contentType, contentId);
            }

            return nameAndSiteId;
        }

        /// <summary>
        /// True when the content item is of the type (a type that has a table); the content of a campaign content group's types
        /// (Text, Date, HyperLink, Number) is its id itself.
        /// </summary>
        public bool ValidateContentTypeAndContent(ContentType contentType, int contentId)
        {
            string[] table = ContentTable(contentType);
            if (table == null)
            {
                // Without a table, only the four campaign content group types are valid, and they
                // are valid for any id. Every other type without a table returns false.
                return contentType == ContentType.Text || contentType == ContentType.Date || contentType == ContentType.HyperLink || contentType == ContentType.Number;
            }

            // ExecuteScalar returns null when no row matches.
            return DataAccess.ExecuteScalar("SELECT 1 FROM " + table[0] + " WHERE " + table[1] + " = @contentId", new { contentId }) != null;
        }

        /// <summary>
        /// The associations from the content items (ids separated by commas) to the items of the associated type, of every site:
        /// the associated type comes first, as AddCampaign asks for a campaign's vendor (Product, Campaign, the campaign's id).
        /// </summary>
        public ContentToContentCollection GetContentToContentCollection(ContentType associatedContentType, ContentType contentType, string contentId)
        {
            // The argument order differs from the other overloads: the associated type comes
            // first. Both are ContentType, so swapped arguments still compile. No site filter is
            // applied.
            return QueryContentToContent(
                "WHERE content_type_id = @contentType AND content_id = ANY (@contentIds) AND associated_content_type_id = @associatedType ORDER BY sort_order, content_to_content_id",
                new { contentType = (int)contentType, contentIds = ParseIds(contentId), associatedType = (int)associatedContentType });
        }

        /// <summary>
        /// The site of a content item of a type that has a table (of a site: the site itself), or 0.
        /// </summary>
        public int GetAssociatedContentSiteId(ContentType contentType, int contentId)
        {
            string[] table = ContentTable(contentType);
            object siteId = table == null ? null : DataAccess.ExecuteScalar("SELECT site_id FROM " + table[0] + " WHERE " + table[1] + " = @contentId", new { contentId });
            // The result is 0 for a type without a table, an id with no row, or a NULL site_id.
            // For ContentType.Site the table is site itself, so the item's own id comes back.
            return siteId == null || siteId is DBNull ? 0 : Convert.ToInt32(siteId, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The table of the content type's items, its id column and its name column; null for a type without a table.
        /// </summary>
        private static string[] ContentTable(ContentType contentType)
        {
            switch (contentType)
            {
                // Each entry is table, id column, name column, and callers read them by index [0],
                // [1], [2]. Every table listed must have a site_id column, since
                // GetAssociatedContentSiteId and GetEntity select it.
                case ContentType.Article:
                    return new[] { "article", "article_id", "article_title" };
                case ContentType.ArticleType:
                    return new[] { "article_type", "article_type_id", "article_type" };
                case ContentType.Category:
                // Category and SubCategory share one table, as do Vendor and Brand.
                case ContentType.SubCategory:
                    return new[] { "category", "category_id", "category_name" };
                case ContentType.Product:
                    return new[] { "product", "product_id", "product_name" };
                case ContentType.Vendor:
                case ContentType.Brand:
                    return new[] { "vendor", "vendor_id", "vendor_name" };
                case ContentType.Page:
                    return new[] { "page", "page_id", "page_name" };
                case ContentType.File:
                    return new[] { "file", "file_id", "file_name" };
                case ContentType.ProductCompressionGroup:
                    return new[] { "product_compression_group", "product_compression_group_id", "group_title" };
                case ContentType.Site:
                    return new[] { "site", "site_id", "site_name" };
                default:
                    return null;
            }
        }

        private static int[] ParseIds(string ids)
        {
            List<int> values = new List<int>();
            // A null or empty string splits to a single empty entry, which fails to parse, so the
            // result is an empty array; ANY on it matches nothing. Entries that are not integers,
            // or are out of int range, are skipped. For example, " 3, x,5" gives [3, 5].
            foreach (string id in (ids ?? string.Empty).Split(','))
            {
                int value;
                if (int.TryParse(id.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    values.Add(value);
                }
            }

            return values.ToArray();
        }

        private static ContentToContentCollection QueryContentToContentPage(string where, object args)
        {
            ContentToContentCollection associations = new ContentToContentCollection();
            // The where text is appended with no separator, so it must start with a space. It must
            // not carry ORDER BY, because ordering and paging are added here and the count
            // statement reuses the same text and args.
            associations.AddRange(DataAccess.Query(ContentToContentColumns + where + " ORDER BY sort_order, content_to_content_id OFFSET @skip LIMIT @pageSize", args, ReadContentToContent));
            // skip and pageSize are in args but are not used by the count statement.
            associations.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM content_to_content" + where, args), CultureInfo.InvariantCulture);
            return associations;
        }

        #endregion

        #region Content metadata

        /// <summary>
        /// The content item's metadata, or null.
        /// </summary>
        public ContentMetadata GetContentMetadata(int contentTypeId, int contentId)
        {
            return DataAccess.QuerySingle(ContentMetadataColumns + " WHERE content_type_id = @contentTypeId AND content_id = @contentId", new { contentTypeId, contentId }, ReadContentMetadata);
        }

        /// <summary>
        /// The metadata, or null.
        /// </summary>
        public ContentMetadata GetContentMetadata(int contentMetadataId)
        {
            return DataAccess.QuerySingle(ContentMetadataColumns + " WHERE content_metadata_id = @contentMetadataId", new { contentMetadataId }, ReadContentMetadata);
        }

        /// <summary>
        /// Saves the metadata (one for a content item); Id is set to the row's.
        /// </summary>
        public void SaveContentMetadata(ContentMetadata metadata)
        {
            // The conflict key is (content_type_id, content_id), without site_id. A content item
            // therefore has one metadata row across sites, and saving again moves its site_id.
            // RETURNING gives the id on both insert and update.
            metadata.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO content_metadata (site_id, content_type_id, content_id, title, description, keywords, no_index, enabled, referrer_type) " +
                "VALUES (@SiteId, @ContentType, @ContentId, @Title, @Description, @Keywords, @NoIndex, @Enabled, @ReferrerType) ON CONFLICT (content_type_id, content_id) " +
                "DO UPDATE SET site_id = excluded.site_id, title = excluded.title, description = excluded.description, keywords = excluded.keywords, " +
                "no_index = excluded.no_index, enabled = excluded.enabled, referrer_type = excluded.referrer_type RETURNING content_metadata_id",
                new
                {
                    metadata.SiteId, ContentType = (int)metadata.ContentType, metadata.ContentId, metadata.Title, metadata.Description, metadata.Keywords, metadata.NoIndex,
                    metadata.Enabled, ReferrerType = (int)metadata.ReferrerType
                });
        }

        private const string ContentMetadataColumns =
            "SELECT content_metadata_id, site_id, content_type_id, content_id, title, description, keywords, no_index, enabled, referrer_type FROM content_metadata";

        private static ContentMetadata ReadContentMetadata(IDataRecord r)
        {
            return new ContentMetadata
            {
                Id = r.Get<int>("content_metadata_id"),
                SiteId = r.Get<int>("site_id"),
                ContentType = (ContentType)r.Get<int>("content_type_id"),
                ContentId = r.Get<int>("content_id"),
                Title = r.Get<string>("title"),
                Description = r.Get<string>("description"),
                Keywords = r.Get<string>("keywords"),
                NoIndex = r.Get<string>("no_index"),
                Enabled = r.Get<bool>("enabled"),
                ReferrerType = (MetaReferrerPolicyType)r.Get<int>("referrer_type")
            };
        }

        #endregion


        /// <summary>
        /// The content item of an entity type (an article), or null.
        /// </summary>
        public EntityBase GetEntity(ContentType contentType, int contentId)
        {
            // These two types are read straight from their tables, so ContentTable is never null
            // here. Article goes through ArticleService. Every other type returns null.
            if (contentType == ContentType.File || contentType == ContentType.ProductCompressionGroup)
            {
                string[] table = ContentTable(contentType);
                return DataAccess.QuerySingle(
                    "SELECT " + table[1] + " AS id, site_id FROM " + table[0] + " WHERE " + table[1] + " = @contentId",
                    new { contentId },
                    r => new EntityBase { Id = r.Get<int>("id"), SiteId = r.Get<int>("site_id") });
            }

            Article article = contentType == ContentType.Article ? new ArticleService().GetArticle(contentId) : null;
            return article == null ? null : new EntityBase { Id = article.Id, SiteId = article.SiteId };
        }

        /// <summary>
        /// The parameters of a content item.
        /// </summary>
        public ContentParameterCollection GetContentParameters(ContentType contentType, int contentId)
        {
            ContentParameterCollection parameters = new ContentParameterCollection();
            parameters.AddRange(DataAccess.Query(
                "SELECT content_parameter_id, content_type_id, content_id, parameter_type, parameter_value, enabled FROM content_parameter " +
                "WHERE content_type_id = @contentType AND content_id = @contentId ORDER BY content_parameter_id",
                new { contentType = (int)contentType, contentId },
                ReadContentParameter));
            return parameters;
        }

        /// <summary>
        /// Makes the content item's parameters those of the list.
        /// </summary>
        public void SaveContentParameters(ContentType contentType, int contentId, ContentParameterCollection parameters)
        {
            // Rows whose parameter_type is not in the list are deleted first, and each listed
            // parameter is then upserted. For example, stored A, B, C with a list of B, D: A and C
            // are deleted, B is updated and D is inserted. An empty list gives an empty keep
            // array, so every parameter of the item is deleted.
            DataAccess.Execute(
                "DELETE FROM content_parameter WHERE content_type_id = @contentType AND content_id = @contentId AND NOT (parameter_type = ANY (@keep))",
                new { contentType = (int)contentType, contentId, keep = parameters.Select(p => p.ContentParameterType).ToArray() });
            foreach (ContentParameter parameter in parameters)
            {
                // The listed parameters are changed in place: they take the item's type and id
                // here, and their Id from the upsert. If two carry the same type, the later value
                // wins.
                parameter.ContentTypeId = contentType;
                parameter.ContentId = contentId;
                this.SaveContentParameter(parameter);
            }
        }

        private static ContentParameter ReadContentParameter(IDataRecord record)
        {
            return new ContentParameter
            {
                Id = record.Get<int>("content_parameter_id"),
                ContentTypeId = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                ContentParameterType = record.Get<string>("parameter_type"),
                ContentParameterValue = record.Get<string>("parameter_value"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// The site's associations of items of the content type with the associated item.
        /// </summary>
        public ContentToContentCollection GetContentAssociations(ContentType contentType, ContentType associatedContentType, int associatedContentId, int siteId)
        {
            // siteId and contentType are always passed here. ContentType.Manual is therefore
            // matched literally and not taken as "any type", unlike in the three-argument
            // overload.
            return this.GetContentToContentByContentTypesAssociatedContentId(contentType, associatedContentType, associatedContentId, siteId);
        }

        #region Content picker

        /// <summary>
        /// The rows of a content picker's search query (T-SQL of the picker's query builders) with their columns by name; Total is
        /// the count of the rows read.
        /// </summary>
        public ContentPickerResultInformation GetContentPickerSearchResults(string query, StringCollection columns)
        {
            ContentPickerResultInformation information = new ContentPickerResultInformation();
            // The query runs with no parameters. Total is the number of rows read, not the number
            // of rows the query could match.
            information.Results.AddRange(DataAccess.Query(ToPostgreSql(query), null, r => ReadContentPickerRow(r, columns)));
            information.Total = information.Results.Count;
            return information;
        }

        /// <summary>
        /// The rows of one page of a content picker's browse query (T-SQL whose last statement, SELECT @totalCount = COUNT(*) ...,
        /// counts all the rows that it matches) with their columns by name, and that count in Total.
        /// </summary>
        public ContentPickerResultInformation GetContentPickerBrowseResults(string query, StringCollection columns)
        {
            const string TotalCount = "SELECT @totalCount = ";
            // The query must contain "SELECT @totalCount = " (case is ignored). If it is missing,
            // countIndex is -1 and the Substring below throws ArgumentOutOfRangeException.
            // Everything before that text is the page query.
            int countIndex = query.IndexOf(TotalCount, StringComparison.OrdinalIgnoreCase);
            ContentPickerResultInformation information = new ContentPickerResultInformation();
            information.Results.AddRange(DataAccess.Query(ToPostgreSql(query.Substring(0, countIndex)), null, r => ReadContentPickerRow(r, columns)));
            // The count statement is the text after the marker, with SELECT put back in front. For
            // example, "SELECT @totalCount = COUNT(*) FROM t WHERE x" runs as "SELECT COUNT(*)
            // FROM t WHERE x". It is not passed through ToPostgreSql. Convert.ToInt32 accepts the
            // count whether it comes back as int or long.
            information.Total = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT " + query.Substring(countIndex + TotalCount.Length), null), CultureInfo.InvariantCulture);
            return information;
        }

        /// <summary>
        /// The values and texts of a content picker's drop-down query, in its order.
        /// </summary>
        public Dictionary<string, string> GetContentPickerDropDownResults(string query, string valueColumn, string textColumn)
        {
            Dictionary<string, string> results = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in DataAccess.Query(
                ToPostgreSql(query),
                null,
                r => new KeyValuePair<string, string>(ToText(r[valueColumn]), ToText(r[textColumn]))))
            {
                // A repeated value keeps the last text read. A NULL value becomes the empty-string
                // key.
                results[pair.Key] = pair.Value;
            }

            return results;
        }

        /// <summary>
        /// The picker's T-SQL as PostgreSQL: SELECT TOP (n) becomes a LIMIT n at the end.
        /// </summary>
        private static string ToPostgreSql(string query)
        {
            Match top = Regex.Match(query, @"SELECT\s+TOP\s*\(\s*(\d+)\s*\)\s*", RegexOptions.IgnoreCase);
            if (!top.Success)
            {
                return query;
            }

            // Only the first match is rewritten. Trailing white space is trimmed before LIMIT is
            // added, so "SELECT TOP (10) name FROM t ORDER BY name " becomes "SELECT name FROM t
            // ORDER BY name LIMIT 10". TOP without parentheses does not match and is left as it
            // is.
            return query.Remove(top.Index, top.Length).Insert(top.Index, "SELECT ").TrimEnd() + " LIMIT " + top.Groups[1].Value;
        }

        private static NameValueCollection ReadContentPickerRow(IDataRecord record, StringCollection columns)
        {
            NameValueCollection row = new NameValueCollection();
            foreach (string column in columns)
            {
                // Each named column must be in the query's result. NameValueCollection.Add joins
                // the values of a repeated column name into one entry.
                row.Add(column, ToText(record[column]));
            }

            return row;
        }

        private static string ToText(object value)
        {
            // DBNull becomes an empty string. The invariant culture keeps numbers and dates
            // independent of the server's culture; for example, 1.5 reads "1.5".
            return value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #endregion

        /// <summary>
        /// The association's settings (Products).
        /// </summary>
        public ContentToContentSettingCollection GetContentToContentSettings(int contentToContentId)
        {
            ContentToContentSettingCollection settings = new ContentToContentSettingCollection();
            settings.AddRange(DataAccess.Query(
                ContentToContentSettingColumns + " WHERE content_to_content_id = @contentToContentId ORDER BY content_to_content_setting_id",
                new { contentToContentId },
                ReadContentToContentSetting));
            return settings;
        }

        private const string ContentToContentSettingColumns =
            "SELECT content_to_content_setting_id, content_to_content_id, setting_name, setting_value, enabled FROM content_to_content_setting";

        private static ContentToContentSetting ReadContentToContentSetting(IDataRecord record)
        {
            return new ContentToContentSetting
            {
                Id = record.Get<int>("content_to_content_setting_id"),
                ContentToContentId = record.Get<int>("content_to_content_id"),
                SettingName = record.Get<string>("setting_name"),
                SettingValue = record.Get<string>("setting_value"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
