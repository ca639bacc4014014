using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The pages of the sites.
    /// </summary>
    public class PageService
    {
        private const string PageColumns = "SELECT p.page_id, p.site_id, p.page_name, p.page_title, p.predefined_page_id FROM page p";

        /// <summary>
        /// The page, or null.
        /// </summary>
        public Page GetPage(int pageId)
        {
            return DataAccess.QuerySingle(PageColumns + " WHERE p.page_id = @pageId", new { pageId }, ReadPage);
        }

        /// <summary>
        /// The site's enabled pages that hold an instance of the module (by its name), by title.
        /// </summary>
        public PageCollection GetPages(int siteId, string moduleName)
        {
            PageCollection pages = new PageCollection();
            pages.AddRange(DataAccess.Query(
                PageColumns + " WHERE p.site_id = @siteId AND p.enabled AND EXISTS (SELECT 1 FROM module_instance mi JOIN module m ON m.module_id = mi.module_id " +
                "WHERE mi.page_id = p.page_id AND m.module_name = @moduleName) ORDER BY p.page_title, p.page_id",
                new { siteId, moduleName },
                ReadPage));
            return pages;
        }

        private static Page ReadPage(IDataRecord record)
        {
            return new Page
            {
                Id = record.Get<int>("page_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("page_name"),
                Title = record.Get<string>("page_title") ?? record.Get<string>("page_name"),
                PredefinedPageId = record.Get<int?>("predefined_page_id")
            };
        }
    }
}
