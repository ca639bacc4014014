using System.Data;
using System.Linq;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Sites, site types and the sites' HTTP aliases.
    /// </summary>
    public class SiteService
    {
        private const string SiteColumns = "SELECT site_id, site_name, site_type_id, is_https, site_code FROM site";

        public SiteCollection GetSiteList()
        {
            SiteCollection sites = new SiteCollection();
            sites.AddRange(DataAccess.Query(SiteColumns + " ORDER BY site_name", null, ReadSite));
            return sites;
        }

        /// <summary>
        /// The site, or null.
        /// </summary>
        public Site GetSite(int siteId)
        {
            return DataAccess.QuerySingle(SiteColumns + " WHERE site_id = @siteId", new { siteId }, ReadSite);
        }

        public SiteTypeCollection GetSiteTypeList()
        {
            SiteTypeCollection siteTypes = new SiteTypeCollection();
            siteTypes.AddRange(DataAccess.Query(
                "SELECT site_type_id, site_type_name FROM site_type ORDER BY site_type_name",
                null,
                r => new SiteType { Id = r.Get<int>("site_type_id"), SiteTypeName = r.Get<string>("site_type_name") }));
            return siteTypes;
        }

        /// <summary>
        /// The site's enabled primary HTTP alias, or null.
        /// </summary>
        public HttpAlias GetPrimaryHttpAlias(int siteId)
        {
            return DataAccess.QuerySingle(
                "SELECT http_alias_name FROM http_alias WHERE site_id = @siteId AND is_primary AND enabled ORDER BY http_alias_id",
                new { siteId },
                r => new HttpAlias { HttpAliasName = r.Get<string>("http_alias_name") });
        }

        private static Site ReadSite(IDataRecord record)
        {
            return new Site
            {
                Id = record.Get<int>("site_id"),
                Name = record.Get<string>("site_name"),
                SiteTypeId = record.Get<int>("site_type_id"),
                IsHttps = record.Get<bool>("is_https"),
                Code = record.Get<string>("site_code"),
                MediaUrl = MediaService.GetSiteMediaUrl(record.Get<string>("site_code"))
            };
        }

        /// <summary>
        /// The content item's fixed URL, or null.
        /// </summary>
        public FixedUrl GetFixedUrl(ContentType contentType, int contentId)
        {
            return DataAccess.QuerySingle(
                "SELECT fixed_url_id, site_id, content_type_id, content_id, url, page_id, enabled FROM fixed_url WHERE content_type_id = @contentType AND content_id = @contentId",
                new { contentType = (int)contentType, contentId },
                r => new FixedUrl
                {
                    Id = r.Get<int>("fixed_url_id"),
                    SiteId = r.Get<int>("site_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    Url = r.Get<string>("url"),
                    PageId = r.Get<int?>("page_id"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// The id of the site's page of that name, or null.
        /// </summary>
        public int? GetPageIdForSiteByName(int siteId, string pageName)
        {
            return DataAccess.QuerySingle(
                "SELECT page_id FROM page WHERE site_id = @siteId AND page_name = @pageName ORDER BY page_id LIMIT 1",
                new { siteId, pageName },
                r => (int?)r.Get<int>("page_id"));
        }

        /// <summary>
        /// Makes the page the one that shows the site's articles made from the template: their fixed URLs point at it.
        /// </summary>
        public void ChangeArticleFixedUrlByPageIdSiteId(int pageId, int siteId, int templateId)
        {
            DataAccess.Execute(
                "UPDATE fixed_url SET page_id = @pageId WHERE site_id = @siteId AND content_type_id = @article " +
                "AND content_id IN (SELECT article_id FROM article WHERE article_template_id = @templateId)",
                new { pageId, siteId, templateId, article = (int)ContentType.Article });
        }

        /// <summary>
        /// The site's fixed URLs that start with the text (at most 10), each as "url [fixed URL id]".
        /// </summary>
        public string[] GetFixedUrlIdForInternalUrl(string internalUrl, int siteId)
        {
            return DataAccess.Query(
                "SELECT fixed_url_id, url FROM fixed_url WHERE site_id = @siteId AND enabled AND url ILIKE @internalUrl || '%' ORDER BY url LIMIT 10",
                new { siteId, internalUrl = (internalUrl ?? string.Empty).Trim() },
                r => r.Get<string>("url") + " [" + r.Get<int>("fixed_url_id").ToString(System.Globalization.CultureInfo.InvariantCulture) + "]").ToArray();
        }
    }
}
