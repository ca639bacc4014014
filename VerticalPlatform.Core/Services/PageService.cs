using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The pages of the sites, their parameters and types, and the predefined (application) pages with their default modules.
    /// </summary>
    public class PageService
    {
        private const string PageColumns = "SELECT page_id, site_id, predefined_page_id, parent_page_id, page_name, title, title_prefix, title_suffix, " +
            "description_prefix, description_suffix, template, keywords, hidden, navigable, enabled, log_in_to_view, navigation_title, default_title_prefix, sort_order FROM page";

        /// <summary>
        /// The page, or null.
        /// </summary>
        public Page GetPage(int pageId)
        {
            return DataAccess.QuerySingle(PageColumns + " WHERE page_id = @pageId", new { pageId }, ReadPage);
        }

        private static Page ReadPage(IDataRecord record)
        {
            return new Page
            {
                Id = record.Get<int>("page_id"),
                SiteId = record.Get<int>("site_id"),
                PredefinedPageId = record.Get<int?>("predefined_page_id"),
                ParentPageId = record.Get<int?>("parent_page_id"),
                Name = record.Get<string>("page_name"),
                Title = record.Get<string>("title"),
                TitlePrefix = record.Get<string>("title_prefix"),
                TitleSuffix = record.Get<string>("title_suffix"),
                DescriptionPrefix = record.Get<string>("description_prefix"),
                DescriptionSuffix = record.Get<string>("description_suffix"),
                Template = record.Get<string>("template"),
                Keywords = record.Get<string>("keywords"),
                Hidden = record.Get<bool>("hidden"),
                Navigable = record.Get<bool>("navigable"),
                Enabled = record.Get<bool>("enabled"),
                LogIntoView = record.Get<bool>("log_in_to_view"),
                NavigationTitle = record.Get<string>("navigation_title"),
                DefaultTitlePrefix = record.Get<string>("default_title_prefix"),
                SortOrder = record.Get<int>("sort_order")
            };
        }
    }
}
