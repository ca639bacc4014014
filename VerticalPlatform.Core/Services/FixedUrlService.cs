/*
 * Reads and writes the fixed URLs of content items with their settings, and the sites' vanity
 * URLs, through DataAccess with PostgreSQL statements. Each read selects one of the shared column
 * lists, and a private reader maps each row to an entity by those same column names. Most saves
 * update when Id is positive and otherwise insert, writing the returned key back into the entity
 * so that a later save updates it. SaveFixedUrl(FixedUrlInformation) instead upserts on content
 * type and content id, then replaces all of the fixed URL's settings. A PageId of 0 is stored as
 * NULL and read back as 0.
 */
using System;
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The fixed URLs of content items (table fixed_url) with their settings (fixed_url_setting), and the sites' vanity URLs
    /// (vanity_url, with the visits that the public sites log in vanity_url_view).
    /// </summary>
    public class FixedUrlService
    {
        /// <summary>
        /// ReadFixedUrl reads exactly these column names, so a column added here must also be
        /// mapped there.
        /// </summary>
        private const string FixedUrlColumns =
            "SELECT fixed_url_id, site_id, content_type_id, content_id, url, page_id, query_string, include_in_sitemap, enabled FROM fixed_url";

        /// <summary>
        /// The alias v lets the vanity queries write WHERE v.… and lets the paged query splice a
        /// correlated subquery in before the single " FROM".
        /// </summary>
        private const string VanityUrlColumns = "SELECT v.vanity_url_id, v.site_id, v.short_url, v.redirect_url, v.enabled FROM vanity_url v";

        /// <summary>
        /// The content item's fixed URL, or null.
        /// </summary>
        public FixedUrl GetFixedUrl(ContentType contentType, int contentId)
        {
            // The enum is cast to int to compare with the integer content_type_id column.
            return DataAccess.QuerySingle(
                FixedUrlColumns + " WHERE content_type_id = @contentType AND content_id = @contentId",
                new { contentType = (int)contentType, contentId },
                ReadFixedUrl);
        }

        /// <summary>
        /// The fixed URL, or null.
        /// </summary>
        public FixedUrl GetFixedUrl(int fixedUrlId)
        {
            return DataAccess.QuerySingle(FixedUrlColumns + " WHERE fixed_url_id = @fixedUrlId", new { fixedUrlId }, ReadFixedUrl);
        }

        /// <summary>
        /// The content item's fixed URL (null when it has none) with its settings.
        /// </summary>
        public FixedUrlInformation GetFixedUrlInformation(ContentType contentType, int contentId)
        {
            // An information object is returned even when the item has no fixed URL, in which case
            // its FixedUrl is null.
            FixedUrlInformation information = new FixedUrlInformation();
            information.FixedUrl = this.GetFixedUrl(contentType, contentId);
            // When there is no fixed URL, an empty collection is used, so callers can enumerate
            // the settings without a null check; otherwise the settings are read by the fixed
            // URL's Id.
            information.FixedUrlSettingCollection = information.FixedUrl == null ? new FixedUrlSettingCollection() : this.GetFixedUrlSettings(information.FixedUrl.Id);
            return information;
        }

        /// <summary>
        /// Adds (Id 0) or updates the fixed URL (no page: PageId 0); a URL that another item of the site has fails (ConstraintException).
        /// </summary>
        public void SaveFixedUrl(FixedUrl fixedUrl)
        {
            // The property names become the parameter names (@Id, @SiteId, …); only the content
            // type is renamed, because it is passed as its int value.
            object args = new
            {
                fixedUrl.Id,
                fixedUrl.SiteId,
                contentType = (int)fixedUrl.ContentType,
                fixedUrl.ContentId,
                fixedUrl.Url,
                fixedUrl.PageId,
                fixedUrl.QueryString,
                fixedUrl.IncludeInSitemap,
                fixedUrl.Enabled
            };
            // Any Id of 0 or less inserts. An update never changes site_id, content_type_id or
            // content_id, so these keep their values from the insert.
            if (fixedUrl.Id > 0)
            {
                // nullif stores a PageId of 0 as NULL, and ReadFixedUrl turns NULL back into 0, so
                // a PageId survives the round trip.
                DataAccess.Execute(
                    "UPDATE fixed_url SET url = @Url, page_id = nullif(@PageId, 0), query_string = @QueryString, include_in_sitemap = @IncludeInSitemap, " +
                    "enabled = @Enabled WHERE fixed_url_id = @Id",
                    args);
            }
            else
            {
                // RETURNING gives the new key, which is stored in Id so that saving the same
                // object again updates the row.
                fixedUrl.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_url (site_id, content_type_id, content_id, url, page_id, query_string, include_in_sitemap, enabled) " +
                    "VALUES (@SiteId, @contentType, @ContentId, @Url, nullif(@PageId, 0), @QueryString, @IncludeInSitemap, @Enabled) RETURNING fixed_url_id",
                    args);
            }
        }

        /// <summary>
        /// The fixed URL with this URL, of any content and site, or null.
        /// </summary>
        public FixedUrl GetFixedUrl(string url)
        {
            // The match is on the exact url text across all sites and content. Ordering by
            // fixed_url_id puts the lowest id first when several rows share the url.
            return DataAccess.QuerySingle(FixedUrlColumns + " WHERE url = @url ORDER BY fixed_url_id", new { url }, ReadFixedUrl);
        }

        /// <summary>
        /// Saves the fixed URL (one a content item) and makes its settings those of the information.
        /// </summary>
        public void SaveFixedUrl(FixedUrlInformation information)
        {
            FixedUrl fixedUrl = information.FixedUrl;
            // fixedUrl.Id is not used. The row is found by (content_type_id, content_id), inserted
            // if missing or updated otherwise, including its site_id, and RETURNING gives its key
            // either way. The ::integer cast gives nullif an integer operand, so a PageId of 0 is
            // stored as NULL.
            fixedUrl.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO fixed_url (site_id, content_type_id, content_id, url, page_id, query_string, include_in_sitemap, enabled) " +
                "VALUES (@SiteId, @ContentType, @ContentId, @Url, nullif(@PageId::integer, 0), @QueryString, @IncludeInSitemap, @Enabled) " +
                "ON CONFLICT (content_type_id, content_id) DO UPDATE SET site_id = excluded.site_id, url = excluded.url, page_id = excluded.page_id, " +
                "query_string = excluded.query_string, include_in_sitemap = excluded.include_in_sitemap, enabled = excluded.enabled RETURNING fixed_url_id",
                new { fixedUrl.SiteId, ContentType = (int)fixedUrl.ContentType, fixedUrl.ContentId, fixedUrl.Url, fixedUrl.PageId, fixedUrl.QueryString, fixedUrl.IncludeInSitemap, fixedUrl.Enabled });
            // Every existing setting of the fixed URL is deleted first, so afterwards its settings
            // are exactly those of the collection. For example, three stored settings and a
            // collection of two leave two rows with fresh ids.
            DataAccess.Execute("DELETE FROM fixed_url_setting WHERE fixed_url_id = @Id", new { fixedUrl.Id });
            foreach (FixedUrlSetting setting in information.FixedUrlSettingCollection)
            {
                // Each setting is tied to the fixed URL just saved, whatever FixedUrlId it had
                // before.
                setting.FixedUrlId = fixedUrl.Id;
                setting.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_url_setting (fixed_url_id, site_id, setting_key, setting_value, enabled) " +
                    "VALUES (@FixedUrlId, @SiteId, @FixedUrlSettingKey, @FixedUrlSettingValue, @Enabled) RETURNING fixed_url_setting_id",
                    new { setting.FixedUrlId, setting.SiteId, setting.FixedUrlSettingKey, setting.FixedUrlSettingValue, setting.Enabled });
            }
        }

        /// <summary>
        /// The settings of the fixed URL, of every site.
        /// </summary>
        public FixedUrlSettingCollection GetFixedUrlSettings(int fixedUrlId)
        {
            // When the fixed URL has no settings, the result is an empty collection, not null.
            FixedUrlSettingCollection settings = new FixedUrlSettingCollection();
            // Ordering by fixed_url_setting_id returns the settings in the order their rows were
            // inserted.
            settings.AddRange(DataAccess.Query(
                "SELECT fixed_url_setting_id, fixed_url_id, site_id, setting_key, setting_value, enabled FROM fixed_url_setting " +
                "WHERE fixed_url_id = @fixedUrlId ORDER BY fixed_url_setting_id",
                new { fixedUrlId },
                r => new FixedUrlSetting
                {
                    Id = r.Get<int>("fixed_url_setting_id"),
                    FixedUrlId = r.Get<int>("fixed_url_id"),
                    SiteId = r.Get<int>("site_id"),
                    FixedUrlSettingKey = r.Get<string>("setting_key"),
                    FixedUrlSettingValue = r.Get<string>("setting_value"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return settings;
        }

        /// <summary>
        /// Adds or updates each setting (one of each key a fixed URL), setting its Id.
        /// </summary>
        public void SaveFixedUrlSettings(FixedUrlSettingCollection fixedUrlSettings)
        {
            // The settings may belong to different fixed URLs; each one is matched by its own
            // FixedUrlId and key.
            foreach (FixedUrlSetting setting in fixedUrlSettings)
            {
                // If a setting with the same fixed URL and key exists, only its value and enabled
                // flag change and its site_id stays. RETURNING yields the row's id in both cases.
                setting.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_url_setting (fixed_url_id, site_id, setting_key, setting_value, enabled) VALUES (@FixedUrlId, @SiteId, @FixedUrlSettingKey, @FixedUrlSettingValue, @Enabled) " +
                    "ON CONFLICT (fixed_url_id, setting_key) DO UPDATE SET setting_value = EXCLUDED.setting_value, enabled = EXCLUDED.enabled RETURNING fixed_url_setting_id",
                    new { setting.FixedUrlId, setting.SiteId, setting.FixedUrlSettingKey, setting.FixedUrlSettingValue, setting.Enabled });
            }
        }

        /// <summary>
        /// The vanity URL, or null.
        /// </summary>
        public VanityUrl GetVanityUrl(int vanityUrlId)
        {
            return DataAccess.QuerySingle(VanityUrlColumns + " WHERE v.vanity_url_id = @vanityUrlId", new { vanityUrlId }, ReadVanityUrl);
        }

        /// <summary>
        /// Adds (Id 0) or updates the vanity URL; a short URL that the site already has fails (ConstraintException).
        /// </summary>
        public void SaveVanityUrl(VanityUrl vanityUrl)
        {
            // The entity itself is the parameter object, so @ShortUrl, @RedirectUrl and the other
            // parameters bind its properties by name. An update leaves site_id unchanged.
            if (vanityUrl.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE vanity_url SET short_url = @ShortUrl, redirect_url = @RedirectUrl, enabled = @Enabled WHERE vanity_url_id = @Id", vanityUrl);
            }
            else
            {
                // The new key is written back so that a second save updates.
                vanityUrl.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO vanity_url (site_id, short_url, redirect_url, enabled) VALUES (@SiteId, @ShortUrl, @RedirectUrl, @Enabled) RETURNING vanity_url_id",
                    vanityUrl);
            }
        }

        public void DeleteVanityUrl(int vanityUrlId)
        {
            // Only the vanity_url row is deleted. An unknown id deletes nothing.
            DataAccess.Execute("DELETE FROM vanity_url WHERE vanity_url_id = @vanityUrlId", new { vanityUrlId });
        }

        /// <summary>
        /// The site's vanity URLs from startIndex to endIndex (1-based, by short URL) with their visits, and the count of all in TotalCount.
        /// </summary>
        public VanityInformationCollection GetVanityInformationBySiteId(int siteId, int startIndex, int endIndex)
        {
            // TotalCount counts all of the site's vanity URLs, not just those on the page, so
            // callers can work out the number of pages.
            VanityInformationCollection vanityList = new VanityInformationCollection();
            vanityList.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM vanity_url WHERE site_id = @siteId", new { siteId }));
            // Replace inserts the total_views subquery before the only " FROM" in
            // VanityUrlColumns, so that list must keep exactly one " FROM". For startIndex 11 and
            // endIndex 20, offset is 10 and count is 10. An endIndex below startIndex gives count
            // 0 and an empty page.
            vanityList.AddRange(DataAccess.Query(
                VanityUrlColumns.Replace(" FROM", ", (SELECT count(*) FROM vanity_url_view w WHERE w.vanity_url_id = v.vanity_url_id) AS total_views FROM") +
                " WHERE v.site_id = @siteId ORDER BY v.short_url OFFSET @offset LIMIT @count",
                new { siteId, offset = Math.Max(startIndex - 1, 0), count = Math.Max(endIndex - startIndex + 1, 0) },
                r => new VanityInformation { VanityUrl = ReadVanityUrl(r), TotalViews = (int)r.Get<long>("total_views") }));
            return vanityList;
        }

        /// <summary>
        /// Shared by every fixed URL read. A NULL page_id becomes 0, the reverse of nullif in the
        /// saves.
        /// </summary>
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

        /// <summary>
        /// Used both by GetVanityUrl and by the paged query, which reads its extra total_views
        /// column separately.
        /// </summary>
        private static VanityUrl ReadVanityUrl(IDataRecord record)
        {
            return new VanityUrl
            {
                Id = record.Get<int>("vanity_url_id"),
                SiteId = record.Get<int>("site_id"),
                ShortUrl = record.Get<string>("short_url"),
                RedirectUrl = record.Get<string>("redirect_url"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
