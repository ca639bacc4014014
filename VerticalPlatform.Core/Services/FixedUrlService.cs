using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The fixed URLs of content items (table fixed_url) and their settings (fixed_url_setting).
    /// </summary>
    public class FixedUrlService
    {
        private const string FixedUrlColumns =
            "SELECT fixed_url_id, site_id, content_type_id, content_id, url, page_id, query_string, include_in_sitemap, enabled FROM fixed_url";

        /// <summary>
        /// The content item's fixed URL, or null.
        /// </summary>
        public FixedUrl GetFixedUrl(ContentType contentType, int contentId)
        {
            return DataAccess.QuerySingle(
                FixedUrlColumns + " WHERE content_type_id = @contentType AND content_id = @contentId",
                new { contentType = (int)contentType, contentId },
                ReadFixedUrl);
        }

        /// <summary>
        /// The fixed URL with this URL, of any content and site, or null.
        /// </summary>
        public FixedUrl GetFixedUrl(string url)
        {
            return DataAccess.QuerySingle(FixedUrlColumns + " WHERE url = @url ORDER BY fixed_url_id", new { url }, ReadFixedUrl);
        }

        /// <summary>
        /// The content item's fixed URL with its settings, or null.
        /// </summary>
        public FixedUrlInformation GetFixedUrlInformation(ContentType contentType, int contentId)
        {
            FixedUrl fixedUrl = this.GetFixedUrl(contentType, contentId);
            if (fixedUrl == null)
            {
                return null;
            }

            FixedUrlInformation information = new FixedUrlInformation { FixedUrl = fixedUrl };
            information.FixedUrlSettingCollection.AddRange(DataAccess.Query(
                "SELECT fixed_url_setting_id, fixed_url_id, site_id, setting_key, setting_value, enabled FROM fixed_url_setting " +
                "WHERE fixed_url_id = @fixedUrlId ORDER BY fixed_url_setting_id",
                new { fixedUrlId = fixedUrl.Id },
                r => new FixedUrlSetting
                {
                    Id = r.Get<int>("fixed_url_setting_id"),
                    FixedUrlId = r.Get<int>("fixed_url_id"),
                    SiteId = r.Get<int>("site_id"),
                    FixedUrlSettingKey = r.Get<string>("setting_key"),
                    FixedUrlSettingValue = r.Get<string>("setting_value"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return information;
        }

        /// <summary>
        /// Saves the fixed URL (one a content item) and makes its settings those of the information.
        /// </summary>
        public void SaveFixedUrl(FixedUrlInformation information)
        {
            FixedUrl fixedUrl = information.FixedUrl;
            fixedUrl.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO fixed_url (site_id, content_type_id, content_id, url, page_id, query_string, include_in_sitemap, enabled) " +
                "VALUES (@SiteId, @ContentType, @ContentId, @Url, nullif(@PageId, 0), @QueryString, @IncludeInSitemap, @Enabled) " +
                "ON CONFLICT (content_type_id, content_id) DO UPDATE SET site_id = excluded.site_id, url = excluded.url, page_id = excluded.page_id, " +
                "query_string = excluded.query_string, include_in_sitemap = excluded.include_in_sitemap, enabled = excluded.enabled RETURNING fixed_url_id",
                new { fixedUrl.SiteId, ContentType = (int)fixedUrl.ContentType, fixedUrl.ContentId, fixedUrl.Url, fixedUrl.PageId, fixedUrl.QueryString, fixedUrl.IncludeInSitemap, fixedUrl.Enabled });
            DataAccess.Execute("DELETE FROM fixed_url_setting WHERE fixed_url_id = @Id", new { fixedUrl.Id });
            foreach (FixedUrlSetting setting in information.FixedUrlSettingCollection)
            {
                setting.FixedUrlId = fixedUrl.Id;
                setting.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_url_setting (fixed_url_id, site_id, setting_key, setting_value, enabled) " +
                    "VALUES (@FixedUrlId, @SiteId, @FixedUrlSettingKey, @FixedUrlSettingValue, @Enabled) RETURNING fixed_url_setting_id",
                    new { setting.FixedUrlId, setting.SiteId, setting.FixedUrlSettingKey, setting.FixedUrlSettingValue, setting.Enabled });
            }
        }

        private static FixedUrl ReadFixedUrl(IDataRecord record)
        {
            return new FixedUrl
            {
                Id = record.Get<int>("fixed_url_id"),
                SiteId = record.Get<int>("site_id"),
                ContentType = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                Url = record.Get<string>("url"),
                PageId = record.Get<int?>("page_id") ?? 0,
                QueryString = record.Get<string>("query_string"),
                IncludeInSitemap = record.Get<bool>("include_in_sitemap"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
