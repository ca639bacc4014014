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

        #region Sub-homes

        /// <summary>
        /// The sub-homes' sort names (the list's SortExpression) and the columns that they sort by.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> SubHomeSortColumns =
            new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
            {
                { "Order", "s.sub_home_order" },
                { "Name", "s.sub_home_name" },
                { "DisplayName", "s.display_name" },
                { "Category", "c.category_name" },
                { "Enabled", "s.enabled" }
            };

        /// <summary>
        /// The site's sub-homes in their order.
        /// </summary>
        public SubHomeCollection GetSubHomesBySiteId(int siteId)
        {
            return GetSubHomesBySiteId(siteId, "Order", "asc");
        }

        /// <summary>
        /// The site's sub-homes sorted by a sort name of the list (Order, Name, DisplayName, Category, Enabled) and direction (asc, desc).
        /// </summary>
        public SubHomeCollection GetSubHomesBySiteId(int siteId, string sortExpression, string sortOrder)
        {
            string orderBy;
            if (string.IsNullOrEmpty(sortExpression) || !SubHomeSortColumns.TryGetValue(sortExpression, out orderBy))
            {
                orderBy = SubHomeSortColumns["Order"];
            }

            string direction = string.Equals(sortOrder, "desc", System.StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC";
            return QuerySubHomes(
                "JOIN category c ON c.category_id = s.category_id WHERE s.site_id = @siteId ORDER BY " + orderBy + direction + ", s.sub_home_id",
                new { siteId });
        }

        /// <summary>
        /// The sub-home, or null.
        /// </summary>
        public SubHome GetSubHomebyId(int subHomeId)
        {
            SubHomeCollection subHomes = QuerySubHomes("WHERE s.sub_home_id = @subHomeId", new { subHomeId });
            return subHomes.Count > 0 ? subHomes[0] : null;
        }

        /// <summary>
        /// Adds (Id 0) or updates the sub-home.
        /// </summary>
        public void SaveSubHome(SubHome subHome)
        {
            object args = new
            {
                id = subHome.Id,
                siteId = subHome.SiteId,
                categoryId = subHome.CategoryId,
                name = subHome.Name,
                displayName = subHome.DisplayName,
                order = subHome.SubHomeOrder,
                enabled = subHome.Enabled
            };
            if (subHome.Id == 0)
            {
                subHome.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO sub_home (site_id, category_id, sub_home_name, display_name, sub_home_order, enabled) " +
                    "VALUES (@siteId, @categoryId, @name, @displayName, @order, @enabled) RETURNING sub_home_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE sub_home SET category_id = @categoryId, sub_home_name = @name, display_name = @displayName, sub_home_order = @order, enabled = @enabled " +
                    "WHERE sub_home_id = @id",
                    args);
            }
        }

        public void DeleteSubHomeById(int subHomeId)
        {
            DataAccess.Execute("DELETE FROM sub_home WHERE sub_home_id = @subHomeId", new { subHomeId });
        }

        private static SubHomeCollection QuerySubHomes(string where, object args)
        {
            SubHomeCollection subHomes = new SubHomeCollection();
            subHomes.AddRange(DataAccess.Query(
                "SELECT s.sub_home_id, s.site_id, s.category_id, s.sub_home_name, s.display_name, s.sub_home_order, s.enabled FROM sub_home s " + where,
                args,
                r => new SubHome
                {
                    Id = r.Get<int>("sub_home_id"),
                    SiteId = r.Get<int>("site_id"),
                    CategoryId = r.Get<int>("category_id"),
                    Name = r.Get<string>("sub_home_name"),
                    DisplayName = r.Get<string>("display_name"),
                    SubHomeOrder = r.Get<int>("sub_home_order"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return subHomes;
        }

        #endregion

        /// <summary>
        /// The categories of the product (product_to_category), by name.
        /// </summary>
        public CategoryCollection GetCategoriesByProductId(int productId)
        {
            CategoryCollection categories = new CategoryCollection();
            categories.AddRange(DataAccess.Query(
                "SELECT c.category_id, c.site_id, c.category_name FROM category c JOIN product_to_category pc ON pc.category_id = c.category_id " +
                "WHERE pc.product_id = @productId ORDER BY c.category_name",
                new { productId },
                r => new Category { Id = r.Get<int>("category_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("category_name") }));
            return categories;
        }

        /// <summary>
        /// At most count of the site's categories whose names start with the text, by name.
        /// </summary>
        public CategoryCollection GetFilteredCategories(int siteId, string text, int count)
        {
            CategoryCollection categories = new CategoryCollection();
            categories.AddRange(DataAccess.Query(
                "SELECT category_id, site_id, category_name FROM category WHERE site_id = @siteId AND category_name ILIKE @text || '%' ORDER BY category_name LIMIT @count",
                new { siteId, text, count },
                r => new Category { Id = r.Get<int>("category_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("category_name") }));
            return categories;
        }
    }
}
