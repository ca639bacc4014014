using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The pages of the sites (table page), their page types (page_type) and the pages that content metadata shows on.
    /// </summary>
    public class PageService
    {
        /// <summary>
        /// The page, or null.
        /// </summary>
        public Page GetPage(int pageId)
        {
            return DataAccess.QuerySingle("SELECT page_id, site_id, page_name FROM page WHERE page_id = @pageId", new { pageId }, ReadPage);
        }

        public PageCollection GetPagesBySiteIdPageCategoryId(int siteId, int pageCategoryId)
        {
            PageCollection pages = new PageCollection();
            pages.AddRange(DataAccess.Query(
                "SELECT page_id, site_id, page_name FROM page WHERE site_id = @siteId AND page_category_id = @pageCategoryId ORDER BY page_name",
                new { siteId, pageCategoryId },
                ReadPage));
            return pages;
        }

        /// <summary>
        /// The site's page types of a usage (PageUsage).
        /// </summary>
        public PageTypeCollection GetPageTypes(int siteId, int pageUsage)
        {
            PageTypeCollection types = new PageTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT page_type_id, site_id, page_id, page_type_name, page_usage_id FROM page_type WHERE site_id = @siteId AND page_usage_id = @pageUsage " +
                "ORDER BY page_type_name",
                new { siteId, pageUsage },
                r => new PageType
                {
                    Id = r.Get<int>("page_type_id"),
                    SiteId = r.Get<int>("site_id"),
                    PageId = r.Get<int>("page_id"),
                    Name = r.Get<string>("page_type_name"),
                    PageUsage = r.Get<int>("page_usage_id")
                }));
            return types;
        }

        /// <summary>
        /// The pages that a content item's metadata shows on, or are kept for it.
        /// </summary>
        public ContentMetadataPageCollection GetPageContentMetadataList(int contentId, int contentTypeId)
        {
            ContentMetadataPageCollection pages = new ContentMetadataPageCollection();
            pages.AddRange(DataAccess.Query(
                "SELECT p.content_metadata_page_id, p.content_metadata_id, p.page_id, p.displayed, p.enabled FROM content_metadata_page p " +
                "JOIN content_metadata m ON m.content_metadata_id = p.content_metadata_id WHERE m.content_id = @contentId AND m.content_type_id = @contentTypeId " +
                "ORDER BY p.page_id",
                new { contentId, contentTypeId },
                r => new ContentMetadataPage
                {
                    Id = r.Get<int>("content_metadata_page_id"),
                    ContentMetadataId = r.Get<int>("content_metadata_id"),
                    PageId = r.Get<int>("page_id"),
                    Displayed = r.Get<bool>("displayed"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return pages;
        }

        internal static Page ReadPage(IDataRecord record)
        {
            return new Page { Id = record.Get<int>("page_id"), SiteId = record.Get<int>("site_id"), Name = record.Get<string>("page_name") };
        }
    }
}
