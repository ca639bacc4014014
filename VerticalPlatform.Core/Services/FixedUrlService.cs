using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The fixed (friendly) URLs of content items and their settings.
    /// </summary>
    public class FixedUrlService
    {
        /// <summary>
        /// The content item's fixed URL (null when it has none) with its settings.
        /// </summary>
        public FixedUrlInformation GetFixedUrlInformation(ContentType contentType, int contentId)
        {
            FixedUrlInformation information = new FixedUrlInformation();
            information.FixedUrl = ServiceFactory.CreateService<SiteService>().GetFixedUrl(contentType, contentId);
            information.FixedUrlSettingCollection = new FixedUrlSettingCollection();
            if (information.FixedUrl != null)
            {
                information.FixedUrlSettingCollection.AddRange(DataAccess.Query(
                    "SELECT fixed_url_setting_id, fixed_url_id, site_id, setting_key, setting_value, enabled FROM fixed_url_setting WHERE fixed_url_id = @fixedUrlId " +
                    "ORDER BY fixed_url_setting_id",
                    new { fixedUrlId = information.FixedUrl.Id },
                    r => new FixedUrlSetting
                    {
                        Id = r.Get<int>("fixed_url_setting_id"),
                        FixedUrlId = r.Get<int>("fixed_url_id"),
                        SiteId = r.Get<int>("site_id"),
                        FixedUrlSettingKey = r.Get<string>("setting_key"),
                        FixedUrlSettingValue = r.Get<string>("setting_value"),
                        Enabled = r.Get<bool>("enabled")
                    }));
            }

            return information;
        }

        /// <summary>
        /// Adds (Id 0) or updates the fixed URL; a URL that another item of the site has fails (DataException).
        /// </summary>
        public void SaveFixedUrl(FixedUrl fixedUrl)
        {
            object args = new
            {
                id = fixedUrl.Id,
                siteId = fixedUrl.SiteId,
                contentType = (int)fixedUrl.ContentType,
                contentId = fixedUrl.ContentId,
                url = fixedUrl.Url,
                pageId = fixedUrl.PageId,
                enabled = fixedUrl.Enabled
            };
            if (fixedUrl.Id == 0)
            {
                fixedUrl.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_url (site_id, content_type_id, content_id, url, page_id, enabled) VALUES (@siteId, @contentType, @contentId, @url, @pageId, @enabled) " +
                    "RETURNING fixed_url_id",
                    args);
            }
            else
            {
                DataAccess.Execute("UPDATE fixed_url SET url = @url, page_id = @pageId, enabled = @enabled WHERE fixed_url_id = @id", args);
            }
        }

        /// <summary>
        /// Adds or updates each setting (one of each key a fixed URL).
        /// </summary>
        public void SaveFixedUrlSettings(FixedUrlSettingCollection fixedUrlSettings)
        {
            foreach (FixedUrlSetting setting in fixedUrlSettings)
            {
                setting.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_url_setting (fixed_url_id, site_id, setting_key, setting_value, enabled) VALUES (@fixedUrlId, @siteId, @key, @value, @enabled) " +
                    "ON CONFLICT (fixed_url_id, setting_key) DO UPDATE SET setting_value = EXCLUDED.setting_value, enabled = EXCLUDED.enabled RETURNING fixed_url_setting_id",
                    new { fixedUrlId = setting.FixedUrlId, siteId = setting.SiteId, key = setting.FixedUrlSettingKey, value = setting.FixedUrlSettingValue, enabled = setting.Enabled });
            }
        }
    }
}
