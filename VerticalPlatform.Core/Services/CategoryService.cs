using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The categories of the sites.
    /// </summary>
    public class CategoryService
    {
        /// <summary>
        /// The site's enabled top-level (trunk) categories, those without a parent.
        /// </summary>
        public CategoryCollection GetTrunkCategoriesBySiteId(int siteId)
        {
            CategoryCollection categories = new CategoryCollection();
            categories.AddRange(DataAccess.Query(
                "SELECT category_id, category_name FROM category WHERE site_id = @siteId AND parent_category_id IS NULL AND enabled ORDER BY category_name",
                new { siteId },
                r => new Category { Id = r.Get<int>("category_id"), Name = r.Get<string>("category_name") }));
            return categories;
        }

        /// <summary>
        /// The category, or null.
        /// </summary>
        public Category GetById(int categoryId)
        {
            return DataAccess.QuerySingle(
                "SELECT category_id, site_id, category_name FROM category WHERE category_id = @categoryId",
                new { categoryId },
                r => new Category { Id = r.Get<int>("category_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("category_name") });
        }
    }
}
