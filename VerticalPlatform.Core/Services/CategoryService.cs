/*
 * Reads and writes a site's categories, and the data attached to them, in a PostgreSQL database
 * through the DataAccess helper: category rows, parent-to-sub-category links in category_branch,
 * per-type parameters, specification types, vendor links, sub-homes and the pieces that the
 * category tabs edit. Queries are built from the shared column lists below and mapped to objects
 * by the private Read methods. Paged lists go through CategoryPage, which adds a window count so
 * TotalCount holds the full number of matches. Save methods insert when Id is 0 or upsert on a
 * natural key, and write the row id back onto the passed object, so any save that needs
 * category.Id must run after SaveCategory. SaveCategoryInformation chains several saves in one
 * TransactionScope, and the tab loaders and savers also hand work to SearchCategoryService,
 * ProductService, ContentService, FixedUrlService, UrlService and SiteService.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The categories of the sites: their hierarchy (category_branch), parameters, specification types, vendors, fixed URLs,
    /// metadata, associations and the search settings that the tabs of a category edit.
    /// </summary>
    public class CategoryService
    {
        /// <summary>
        /// Shared select list for a full Category row, read back by ReadCategory under these exact
        /// column names. CategoryPage and GetProductCategoryInformationByProductId splice extra
        /// columns in by replacing the text " FROM category c", so that phrase must appear here
        /// exactly once and keep the alias c, which the WHERE clauses appended by callers also use.
        /// </summary>
        private const string CategoryColumns =
            "SELECT c.category_id, c.site_id, c.category_name, c.short_name, c.description, c.specification, c.category_type_id, " +
            "c.matrix_type_id, c.enabled, c.hidden, c.is_search_category, c.has_image, c.auto_generated, c.sort_order, c.url_id, " +
            "c.created, c.modified FROM category c";

        /// <summary>
        /// Column list read by ReadBranch. It has no alias and ends at the table name, so callers
        /// append their own WHERE and ORDER BY.
        /// </summary>
        private const string BranchColumns =
            "SELECT category_branch_id, category_id, subcategory_id, branch_type_id, enabled, hidden, sort_order, display_name, " +
            "display_in_digest_view, jump_page_display_name FROM category_branch";

        /// <summary>
        /// Column list read by ReadParameter. Like BranchColumns, it ends at the table name so a
        /// WHERE can follow.
        /// </summary>
        private const string ParameterColumns =
            "SELECT category_parameter_id, category_id, parameter_type_id, parameter_value, enabled FROM category_parameter";

        /// <summary>
        /// The site's enabled top-level (trunk) categories: its departments.
        /// </summary>
        public CategoryCollection GetTrunkCategoriesBySiteId(int siteId)
        {
            // Only enabled departments are returned, ordered by name. The paged department list
            // differs: its default order puts sort_order first.
            return Categories(
                CategoryColumns + " WHERE c.site_id = @siteId AND c.category_type_id = @department AND c.enabled ORDER BY c.category_name",
                new { siteId, department = (int)CategoryType.Department });
        }

        #region Categories

        /// <summary>
        /// The category, or null.
        /// </summary>
        public Category GetById(int categoryId)
        {
            // QuerySingle maps the matching row with ReadCategory; category_id is the key, so at
            // most one row can match.
            return DataAccess.QuerySingle(CategoryColumns + " WHERE c.category_id = @categoryId", new { categoryId }, ReadCategory);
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
            // Delegates with the Order sort name and ascending direction, giving sub_home_order
            // ascending, with ties broken by sub_home_id.
            return GetSubHomesBySiteId(siteId, "Order", "asc");
        }

        /// <summary>
        /// The site's sub-homes sorted by a sort name of the list (Order, Name, DisplayName, Category, Enabled) and direction (asc, desc).
        /// </summary>
        public SubHomeCollection GetSubHomesBySiteId(int siteId, string sortExpression, string sortOrder)
        {
            string orderBy;
            // Only a key found in SubHomeSortColumns picks the column, and only the dictionary's
            // own column text reaches the SQL, never the caller's string. A null, empty or unknown
            // name such as "Price" falls back to the Order column. The lookup ignores case, so
            // "name" and "NAME" both select s.sub_home_name.
            if (string.IsNullOrEmpty(sortExpression) || !SubHomeSortColumns.TryGetValue(sortExpression, out orderBy))
            {
                orderBy = SubHomeSortColumns["Order"];
            }

            // Any sortOrder other than "desc" in some case, null included, sorts ascending.
            string direction = string.Equals(sortOrder, "desc", System.StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC";
            // The inner join to category makes the Category sort column c.category_name available,
            // and it also leaves out any sub-home whose category_id has no category row. The
            // trailing s.sub_home_id fixes the order of rows with equal sort keys: two sub-homes
            // both at order 3 always come back lowest id first.
            return QuerySubHomes(
                "JOIN category c ON c.category_id = s.category_id WHERE s.site_id = @siteId ORDER BY " + orderBy + direction + ", s.sub_home_id",
                new { siteId });
        }

        /// <summary>
        /// The sub-home, or null.
        /// </summary>
        public SubHome GetSubHomebyId(int subHomeId)
        {
            // No join or ORDER BY is needed here, because the key matches at most one row.
            SubHomeCollection subHomes = QuerySubHomes("WHERE s.sub_home_id = @subHomeId", new { subHomeId });
            // An empty list means there is no such sub-home, which is reported as null like the
            // other single-row getters.
            return subHomes.Count > 0 ? subHomes[0] : null;
        }

        /// <summary>
        /// Adds (Id 0) or updates the sub-home.
        /// </summary>
        public void SaveSubHome(SubHome subHome)
        {
            // One argument object serves both statements; the insert does not use id, and the
            // update does not use siteId.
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
            // Id 0 marks a sub-home that is not yet stored.
            if (subHome.Id == 0)
            {
                // RETURNING hands the generated key back through ExecuteScalar, and it is written
                // onto the passed object so the caller can use it right away.
                subHome.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO sub_home (site_id, category_id, sub_home_name, display_name, sub_home_order, enabled) " +
                    "VALUES (@siteId, @categoryId, @name, @displayName, @order, @enabled) RETURNING sub_home_id",
                    args);
            }
            else
            {
                // The update leaves site_id as stored, so this method cannot move a sub-home to
                // another site.
                DataAccess.Execute(
                    "UPDATE sub_home SET category_id = @categoryId, sub_home_name = @name, display_name = @displayName, sub_home_order = @order, enabled = @enabled " +
                    "WHERE sub_home_id = @id",
                    args);
            }
        }

        /// <summary>
        /// Deletes the sub-home row by its key; an id with no row deletes nothing.
        /// </summary>
        public void DeleteSubHomeById(int subHomeId)
        {
            DataAccess.Execute("DELETE FROM sub_home WHERE sub_home_id = @subHomeId", new { subHomeId });
        }

        /// <summary>
        /// Runs the sub-home select with the caller's trailing SQL appended after the alias s: an
        /// optional join, then WHERE and ORDER BY. The fragment is concatenated as text, and the
        /// shown callers pass fixed text and carry every value in args.
        /// </summary>
        private static SubHomeCollection QuerySubHomes(string where, object args)
        {
            SubHomeCollection subHomes = new SubHomeCollection();
            // Each row is mapped into a SubHome by column name, in the order the query returns
            // them.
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
            // The list is returned even when empty; callers that expect a single row check its
            // Count.
            return subHomes;
        }

        #endregion

        /// <summary>
        /// The categories of the product (product_to_category), by name.
        /// </summary>
        public CategoryCollection GetCategoriesByProductId(int productId)
        {
            // Only id, site and name are selected, so the other Category properties of these
            // results keep their defaults; GetProductCategoryInformationByProductId returns full
            // rows instead. TotalCount is not set here, unlike in the Categories helper.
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
            // ILIKE makes the match ignore case, and the text is followed by a '%' wildcard, so
            // "dri" matches both "Drills" and "drivers". Characters such as % or _ inside the text
            // also act as wildcards. LIMIT caps the list at count rows after sorting by name.
            categories.AddRange(DataAccess.Query(
                "SELECT category_id, site_id, category_name FROM category WHERE site_id = @siteId AND category_name ILIKE @text || '%' ORDER BY category_name LIMIT @count",
                new { siteId, text, count },
                r => new Category { Id = r.Get<int>("category_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("category_name") }));
            return categories;
        }

        /// <summary>
        /// Same query as GetById, including the null for a missing category.
        /// </summary>
        public Category GetCategory(int categoryId)
        {
            return this.GetById(categoryId);
        }

        /// <summary>
        /// Every category of the site, enabled or not and of any type, ordered by name. TotalCount
        /// equals the size of the list.
        /// </summary>
        public CategoryCollection GetCategoriesBySiteId(int siteId)
        {
            return Categories(CategoryColumns + " WHERE c.site_id = @siteId ORDER BY c.category_name", new { siteId });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's departments, ordered by orderBy (a grid's sort expression) and sortOrder
        /// (asc, desc); TotalCount is the count of all.
        /// </summary>
        public CategoryCollection GetTrunkCategoryBySiteIdPageList(int siteId, int pageSize, int pageIndex, string orderBy, string sortOrder)
        {
            // pageIndex is 1-based: pageIndex 3 with pageSize 20 gives offset 40 and count 20,
            // which is rows 41 to 60. A sort expression that OrderBy does not know falls back to
            // sort_order and then name.
            return CategoryPage(
                "FROM category c WHERE c.site_id = @siteId AND c.category_type_id = @department",
                new { siteId, department = (int)CategoryType.Department, offset = (pageIndex - 1) * pageSize, count = pageSize },
                OrderBy(orderBy, sortOrder, "c.sort_order, c.category_name"));
        }

        /// <summary>
        /// One page of the sub-categories of a category, with links enabled or not.
        /// </summary>
        public CategoryCollection GetAllCategoryByParentCategoryIdPageList(int parentCategoryId, int pageSize, int pageIndex, string orderBy, string sortOrder)
        {
            // The join goes through category_branch, so each sub-category appears once per link
            // from this parent, whatever the link's enabled flag. The default order is the link's
            // own sort_order, not the category's.
            return CategoryPage(
                "FROM category c JOIN category_branch b ON b.subcategory_id = c.category_id WHERE b.category_id = @parentCategoryId",
                new { parentCategoryId, offset = (pageIndex - 1) * pageSize, count = pageSize },
                OrderBy(orderBy, sortOrder, "b.sort_order, c.category_name"));
        }

        /// <summary>
        /// Same paging and ordering as GetAllCategoryByParentCategoryIdPageList.
        /// </summary>
        public CategoryCollection GetAllChildCategoriesByParentCategoryID(int parentCategoryId, int pageSize, int pageIndex, string sortBy, string sortOrder)
        {
            return this.GetAllCategoryByParentCategoryIdPageList(parentCategoryId, pageSize, pageIndex, sortBy, sortOrder);
        }

        /// <summary>
        /// The rows start to end (1-based) of the sub-categories of a category.
        /// </summary>
        public CategoryCollection GetAllChildCategoriesByCategoryIdPageList(int parentCategoryId, int start, int end)
        {
            // Converts the inclusive 1-based range to offset and count: start 21 and end 40 give
            // offset 20 and count 20. The order is always the links' sort order, then name.
            return CategoryPage(
                "FROM category c JOIN category_branch b ON b.subcategory_id = c.category_id WHERE b.category_id = @parentCategoryId",
                new { parentCategoryId, offset = start - 1, count = end - start + 1 },
                "b.sort_order, c.category_name");
        }

        /// <summary>
        /// Unpaged form of the sub-category list. Null sort arguments select the branch sort order
        /// through OrderBy's default.
        /// </summary>
        public CategoryCollection GetChildCategoriesByCategoryId(int parentCategoryId, string sortExpression, string sortOrder)
        {
            return Categories(
                CategoryColumns + " JOIN category_branch b ON b.subcategory_id = c.category_id WHERE b.category_id = @parentCategoryId ORDER BY " +
                OrderBy(sortExpression, sortOrder, "b.sort_order, c.category_name"),
                new { parentCategoryId });
        }

        public CategoryCollection GetAllChildCategoriesByCategoryId(int parentCategoryId)
        {
            // Passing null for both sort arguments gives the links' sort_order and then the
            // category name.
            return this.GetChildCategoriesByCategoryId(parentCategoryId, null, null);
        }

        /// <summary>
        /// Counts the link rows where the category is the parent, including disabled or hidden
        /// links, so the result is the number of sub-category links under it.
        /// </summary>
        public int GetChildCategoryCount(int categoryId)
        {
            // count(*) is a bigint in PostgreSQL, so the result goes through Convert.ToInt32
            // rather than the (int) cast used for the RETURNING ids elsewhere.
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM category_branch WHERE category_id = @categoryId", new { categoryId }), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The categories that hold the category in a branch.
        /// </summary>
        public CategoryCollection GetParentCategories(int categoryId)
        {
            // A category can sit under several parents, with one branch row each. The result lists
            // every parent once per link, in category_branch_id order.
            return Categories(
                CategoryColumns + " JOIN category_branch b ON b.category_id = c.category_id WHERE b.subcategory_id = @categoryId ORDER BY b.category_branch_id",
                new { categoryId });
        }

        public CategoryCollection GetParentCategoriesByChildCategoryId(int categoryId)
        {
            return this.GetParentCategories(categoryId);
        }

        /// <summary>
        /// Returns the link rows themselves rather than the parent categories, so callers see each
        /// link's display names, sort order and flags.
        /// </summary>
        public CategoryBranchCollection GetParentCategoryBranchListForCategory(int categoryId)
        {
            CategoryBranchCollection branches = new CategoryBranchCollection();
            branches.AddRange(DataAccess.Query(BranchColumns + " WHERE subcategory_id = @categoryId ORDER BY category_branch_id", new { categoryId }, ReadBranch));
            return branches;
        }

        /// <summary>
        /// The site's categories, other than departments, that no category holds.
        /// </summary>
        public CategoryCollection GetOrphanedCategoriesBySiteId(int siteId)
        {
            // OrphanCondition needs both @siteId and @department, and both are supplied here.
            // Departments are excluded. Any other category that no category_branch row names as a
            // sub-category counts as orphaned, whether or not it is enabled.
            return Categories(CategoryColumns + " WHERE " + OrphanCondition + " ORDER BY c.category_name", new { siteId, department = (int)CategoryType.Department });
        }

        /// <summary>
        /// The rows start to end (1-based) of the site's orphan categories, those with the id categoryId when it is above 0 and
        /// whose name holds categoryName when it is given.
        /// </summary>
        public CategoryCollection GetOrphanedCategoriesBySiteIdPagedList(int siteId, int start, int end, int categoryId, string categoryName)
        {
            // categoryId 0 turns off the id filter and a null categoryName turns off the name
            // filter; an empty name gives the pattern '%%', which also matches every name. A name
            // such as "saw" matches anywhere in the category name, ignoring case. start and end
            // become offset and count as in the other ranged lists.
            return CategoryPage(
                "FROM category c WHERE " + OrphanCondition + " AND (@categoryId = 0 OR c.category_id = @categoryId) " +
                "AND (@categoryName::text IS NULL OR c.category_name ILIKE '%' || @categoryName::text || '%')",
                new { siteId, department = (int)CategoryType.Department, categoryId, categoryName, offset = start - 1, count = end - start + 1 },
                "c.category_name");
        }

        /// <summary>
        /// Inserts the category (Id 0; Id is set to the new row's) or updates it.
        /// </summary>
        public void SaveCategory(Category category)
        {
            // Now is read once, so on insert created and modified get the same UTC instant, and
            // the object's Created and Modified are set from the very value written to the row.
            // The enums are passed as their int values to match the *_type_id columns.
            var args = new
            {
                category.Id,
                category.SiteId,
                category.Name,
                category.ShortName,
                category.Description,
                category.Specification,
                Type = (int)category.Type,
                MatrixType = (int)category.MatrixType,
                category.Enabled,
                category.Hidden,
                category.IsSearchCategory,
                category.HasImage,
                category.AutoGenerated,
                category.SortOrder,
                category.UrlId,
                Now = DateTime.UtcNow
            };
            // Id 0 means the category is not yet stored.
            if (category.Id == 0)
            {
                // The new key is written into category.Id. Every later save of related rows
                // (branch, parameters, specifications, fixed URL, metadata) reads category.Id, so
                // this save must come first.
                category.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO category (site_id, category_name, short_name, description, specification, category_type_id, matrix_type_id, enabled, " +
                    "hidden, is_search_category, has_image, auto_generated, sort_order, url_id, created, modified) VALUES (@SiteId, @Name, @ShortName, " +
                    "@Description, @Specification, @Type, @MatrixType, @Enabled, @Hidden, @IsSearchCategory, @HasImage, @AutoGenerated, @SortOrder, " +
                    "@UrlId, @Now, @Now) RETURNING category_id",
                    args);
                // Only an insert sets Created; an update leaves both the created column and
                // Created untouched.
                category.Created = args.Now;
            }
            else
            {
                // The update rewrites every column, site_id included, except created.
                DataAccess.Execute(
                    "UPDATE category SET site_id = @SiteId, category_name = @Name, short_name = @ShortName, description = @Description, " +
                    "specification = @Specification, category_type_id = @Type, matrix_type_id = @MatrixType, enabled = @Enabled, hidden = @Hidden, " +
                    "is_search_category = @IsSearchCategory, has_image = @HasImage, auto_generated = @AutoGenerated, sort_order = @SortOrder, " +
                    "url_id = @UrlId, modified = @Now WHERE category_id = @Id",
                    args);
            }

            // On both paths Modified matches the modified column just written.
            category.Modified = args.Now;
        }

        /// <summary>
        /// Saves the category's own row, nothing that hangs on it.
        /// </summary>
        public void SaveCategoryOnly(Category category)
        {
            // Writes only the category row, through SaveCategory.
            this.SaveCategory(category);
        }

        /// <summary>
        /// Saves the category after its external URL (existingCategory.UrlId) has been removed.
        /// </summary>
        public void SaveCategoryWithExternalUrl(Category category, Category existingCategory)
        {
            // Writes the category row through SaveCategory.
            this.SaveCategory(category);
        }

        /// <summary>
        /// The next sort order of the site's departments.
        /// </summary>
        public int GetNextCategorySortOrder(int siteId)
        {
            // coalesce turns the max over no rows into 0, so a site without departments gets 1;
            // with departments at orders 1 to 7 it returns 8. Only departments count, so the sort
            // orders of sub-categories do not affect the result.
            return Convert.ToInt32(
                DataAccess.ExecuteScalar(
                    "SELECT coalesce(max(sort_order), 0) + 1 FROM category WHERE site_id = @siteId AND category_type_id = @department",
                    new { siteId, department = (int)CategoryType.Department }),
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Moves a department from oldSortOrder to newSortOrder: the site's other departments between the two shift by one.
        /// </summary>
        public void ReOrderCategory(int categoryId, int newSortOrder, int oldSortOrder)
        {
            // Moving up (new below old) adds 1 to the departments in [new, old); moving down
            // subtracts 1 from those in (old, new]. From 5 to 2, orders 2, 3 and 4 become 3, 4 and
            // 5; from 2 to 5, orders 3, 4 and 5 become 2, 3 and 4. Equal values take the second
            // branch, whose range is empty, so nothing changes.
            string shift = newSortOrder < oldSortOrder
                ? "sort_order = sort_order + 1 WHERE sort_order >= @newSortOrder AND sort_order < @oldSortOrder"
                : "sort_order = sort_order - 1 WHERE sort_order > @oldSortOrder AND sort_order <= @newSortOrder";
            // The moved category is excluded, and this statement does not write its own
            // sort_order. The site is taken from the moved category's row, so only departments of
            // that site shift.
            DataAccess.Execute(
                "UPDATE category SET " + shift + " AND category_id <> @categoryId AND category_type_id = @department " +
                "AND site_id = (SELECT site_id FROM category WHERE category_id = @categoryId)",
                new { categoryId, newSortOrder, oldSortOrder, department = (int)CategoryType.Department });
        }

        /// <summary>
        /// The count of the category's products: the enabled ones (ProductStatus.Enabled, Live), the disabled ones or all.
        /// </summary>
        public int GetNoOfProducts(int categoryId, ProductStatus status)
        {
            // A status value of 3 skips the enabled test and counts every linked product. Any
            // other value counts the products whose enabled flag equals whether the value is 1.
            // The enum is passed as an int so the SQL compares numbers.
            return Convert.ToInt32(
                DataAccess.ExecuteScalar(
                    "SELECT count(*) FROM product_to_category pc JOIN product p ON p.product_id = pc.product_id WHERE pc.category_id = @categoryId " +
                    "AND (@status = 3 OR p.enabled = (@status = 1))",
                    new { categoryId, status = (int)status }),
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Every product link of the category, enabled or not, ordered by product id.
        /// </summary>
        public ProductCategoryCollection GetProductCategories(int categoryId)
        {
            ProductCategoryCollection productCategories = new ProductCategoryCollection();
            productCategories.AddRange(DataAccess.Query(
                "SELECT product_to_category_id, product_id, category_id, enabled FROM product_to_category WHERE category_id = @categoryId ORDER BY product_id",
                new { categoryId },
                r => new ProductCategory
                {
                    Id = r.Get<int>("product_to_category_id"),
                    ProductId = r.Get<int>("product_id"),
                    CategoryId = r.Get<int>("category_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return productCategories;
        }

        #endregion

        #region Branches

        /// <summary>
        /// The link from the parent category to the sub-category, or null.
        /// </summary>
        public CategoryBranch GetCategoryBranch(int parentCategoryId, int categoryId)
        {
            // The pair of category_id and subcategory_id is the link's natural key, the same pair
            // that SaveCategoryBranch upserts on, so at most one row matches.
            return DataAccess.QuerySingle(
                BranchColumns + " WHERE category_id = @parentCategoryId AND subcategory_id = @categoryId",
                new { parentCategoryId, categoryId },
                ReadBranch);
        }

        /// <summary>
        /// Inserts or updates the link of the branch's parent and sub-category.
        /// </summary>
        public void SaveCategoryBranch(CategoryBranch branch)
        {
            // Upserts on the parent and sub-category pair, which needs a unique constraint on
            // those two columns. A new pair is inserted; an existing one has its other columns
            // overwritten. Either way RETURNING gives the row id, which is written to branch.Id.
            // The row is always found by the pair, never by branch.Id. A BranchType of 0 is stored
            // as CategoryBranchType.Branch.
            branch.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO category_branch (category_id, subcategory_id, branch_type_id, enabled, hidden, sort_order, display_name, " +
                "display_in_digest_view, jump_page_display_name) VALUES (@CategoryId, @SubcategoryId, @BranchType, @Enabled, @Hidden, @SortOrder, " +
                "@DisplayName, @DisplayInDigestView, @JumpPageDisplayName) ON CONFLICT (category_id, subcategory_id) DO UPDATE SET " +
                "branch_type_id = excluded.branch_type_id, enabled = excluded.enabled, hidden = excluded.hidden, sort_order = excluded.sort_order, " +
                "display_name = excluded.display_name, display_in_digest_view = excluded.display_in_digest_view, " +
                "jump_page_display_name = excluded.jump_page_display_name RETURNING category_branch_id",
                new
                {
                    branch.CategoryId,
                    branch.SubcategoryId,
                    BranchType = (int)(branch.BranchType == 0 ? CategoryBranchType.Branch : branch.BranchType),
                    branch.Enabled,
                    branch.Hidden,
                    branch.SortOrder,
                    branch.DisplayName,
                    branch.DisplayInDigestView,
                    branch.JumpPageDisplayName
                });
        }

        /// <summary>
        /// Deletes by the parent and sub-category pair, not by branch.Id, so only those two fields
        /// of the object matter.
        /// </summary>
        public void DeleteCategoryBranch(CategoryBranch branch)
        {
            DataAccess.Execute(
                "DELETE FROM category_branch WHERE category_id = @CategoryId AND subcategory_id = @SubcategoryId",
                new { branch.CategoryId, branch.SubcategoryId });
        }

        /// <summary>
        /// Whether the category is already a sub-category of the parent.
        /// </summary>
        public bool IsAssociatedCategory(int parentCategoryId, int categoryId)
        {
            // True when a link row exists, whether it is enabled or hidden.
            return this.GetCategoryBranch(parentCategoryId, categoryId) != null;
        }

        /// <summary>
        /// Whether the category is the parent category itself or one of its ancestors: linking it under the parent would make a loop.
        /// </summary>
        public bool IsParentCategory(int parentCategoryId, int categoryId)
        {
            // The recursive query starts from the parent itself and climbs links upward, each step
            // adding the categories that hold one already found. UNION drops repeats, which also
            // ends the climb if the links ever form a loop. With A holding B and B holding C,
            // IsParentCategory(C, A) collects C, B and A and returns true, so A must not be linked
            // under C. IsParentCategory(C, C) is also true, because the start row is the parent
            // itself.
            return (bool)DataAccess.ExecuteScalar(
                "WITH RECURSIVE ancestor (category_id) AS (SELECT @parentCategoryId UNION SELECT b.category_id FROM category_branch b " +
                "JOIN ancestor a ON b.subcategory_id = a.category_id) SELECT EXISTS (SELECT 1 FROM ancestor WHERE category_id = @categoryId)",
                new { parentCategoryId, categoryId });
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The category's parameter of the type, or null.
        /// </summary>
        public CategoryParameter GetCategoryParameter(int categoryId, ParameterType parameterType)
        {
            // There is one row per category and parameter type, the same pair that
            // SaveCategoryParameters upserts on.
            return DataAccess.QuerySingle(
                ParameterColumns + " WHERE category_id = @categoryId AND parameter_type_id = @type",
                new { categoryId, type = (int)parameterType },
                ReadParameter);
        }

        public CategoryParameterCollection GetCategoryParametersByCategoryId(int categoryId)
        {
            CategoryParameterCollection parameters = new CategoryParameterCollection();
            // Ordered by parameter type so the category's parameters come back in a fixed order.
            parameters.AddRange(DataAccess.Query(ParameterColumns + " WHERE category_id = @categoryId ORDER BY parameter_type_id", new { categoryId }, ReadParameter));
            return parameters;
        }

        /// <summary>
        /// The parameters of the type whose value is the given one, of the site's categories.
        /// </summary>
        public CategoryParameterCollection GetCategoryParameters(ParameterType parameterType, string parameterValue, int siteId)
        {
            CategoryParameterCollection parameters = new CategoryParameterCollection();
            // The value must match exactly, case included, because = is used rather than ILIKE.
            // The subquery limits the rows to categories of the given site.
            parameters.AddRange(DataAccess.Query(
                ParameterColumns + " WHERE parameter_type_id = @type AND parameter_value = @parameterValue " +
                "AND category_id IN (SELECT category_id FROM category WHERE site_id = @siteId) ORDER BY category_id",
                new { type = (int)parameterType, parameterValue, siteId },
                ReadParameter));
            return parameters;
        }

        /// <summary>
        /// Saves each parameter of the category (one of each type).
        /// </summary>
        public void SaveCategoryParameters(Category category, CategoryParameterCollection parameters)
        {
            // category.Id must already be set, so the category is saved before its parameters.
            foreach (CategoryParameter parameter in parameters)
            {
                // Each parameter is attached to this category before saving, whatever CategoryId
                // it carried before.
                parameter.CategoryId = category.Id;
                // Upserts on the category and parameter type. A second parameter of the same type
                // in the list overwrites the first one's value and enabled flag, and both objects
                // receive the same row id. Stored parameters whose type is not in the list are
                // left as they are.
                parameter.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO category_parameter (category_id, parameter_type_id, parameter_value, enabled) VALUES (@CategoryId, @Type, @ParameterValue, @Enabled) " +
                    "ON CONFLICT (category_id, parameter_type_id) DO UPDATE SET parameter_value = excluded.parameter_value, enabled = excluded.enabled " +
                    "RETURNING category_parameter_id",
                    new { parameter.CategoryId, Type = (int)parameter.ParameterType, parameter.ParameterValue, parameter.Enabled });
            }
        }

        #endregion

        #region Vendors

        public CategoryVendorInformationCollection GetCategoryVendorInformationByCategoryId(int categoryId)
        {
            CategoryVendorInformationCollection vendors = new CategoryVendorInformationCollection();
            // Joins each link to its vendor. The vendor's enabled column is aliased vendor_enabled
            // so it does not clash with the link's enabled column. A link whose vendor row is
            // missing drops out of the inner join. Rows are ordered by vendor name.
            vendors.AddRange(DataAccess.Query(
                "SELECT cv.category_vendor_id, cv.category_id, cv.vendor_id, cv.enabled, v.site_id, v.vendor_name, v.internal_name, v.enabled AS vendor_enabled " +
                "FROM category_vendor cv JOIN vendor v ON v.vendor_id = cv.vendor_id WHERE cv.category_id = @categoryId ORDER BY v.vendor_name",
                new { categoryId },
                r => new CategoryVendorInformation
                {
                    CategoryVendor = new CategoryVendor
                    {
                        Id = r.Get<int>("category_vendor_id"),
                        CategoryId = r.Get<int>("category_id"),
                        VendorId = r.Get<int>("vendor_id"),
                        Enabled = r.Get<bool>("enabled")
                    },
                    Vendor = new Vendor
                    {
                        Id = r.Get<int>("vendor_id"),
                        SiteId = r.Get<int>("site_id"),
                        Name = r.Get<string>("vendor_name"),
                        InternalName = r.Get<string>("internal_name"),
                        Enabled = r.Get<bool>("vendor_enabled")
                    }
                }));
            return vendors;
        }

        /// <summary>
        /// Associates the vendor with the category; a vendor already associated is refused with a ConstraintException.
        /// </summary>
        public void SaveCategoryVendor(CategoryVendor categoryVendor)
        {
            // A plain insert with no conflict clause, unlike the branch and parameter saves. The
            // returned key is written to categoryVendor.Id.
            categoryVendor.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO category_vendor (category_id, vendor_id, enabled) VALUES (@CategoryId, @VendorId, @Enabled) RETURNING category_vendor_id",
                new { categoryVendor.CategoryId, categoryVendor.VendorId, categoryVendor.Enabled });
        }

        public void DeleteCategoryVendor(int categoryVendorId)
        {
            // Deletes one link by its own key, not by the category and vendor pair.
            DataAccess.Execute("DELETE FROM category_vendor WHERE category_vendor_id = @categoryVendorId", new { categoryVendorId });
        }

        #endregion

        #region Category tabs

        /// <summary>
        /// Everything that the tabs of a category show, read from the database; the branch is the one from the parent category.
        /// </summary>
        public CategoryTabInformation GetCategoryTabInformation(int categoryId, int parentCategoryId)
        {
            // A missing category is an error here rather than a null result, because every part of
            // the tab information is read for it.
            Category category = this.GetById(categoryId);
            if (category == null)
            {
                throw new VerticalPlatformException("Category " + categoryId.ToString(CultureInfo.InvariantCulture) + " does not exist.");
            }

            // One SearchCategoryService instance serves all the search lookups below.
            SearchCategoryService searchCategoryService = new SearchCategoryService();
            ContentService contentService = new ContentService();
            // The branch is the link from this parent to the category. When no such link exists,
            // for example for a department opened without a parent, a new empty CategoryBranch is
            // used. A missing fixed URL likewise becomes an empty FixedUrlInformation, so the
            // caller gets objects rather than nulls. CategoryUrl is looked up only when the
            // category has a UrlId.
            CategoryTabInformation information = new CategoryTabInformation
            {
                Category = category,
                CategoryBranch = this.GetCategoryBranch(parentCategoryId, categoryId) ?? new CategoryBranch(),
                FixedUrlInformation = new FixedUrlService().GetFixedUrlInformation(ContentType.Category, categoryId) ?? new FixedUrlInformation(),
                Metadata = contentService.GetContentMetadata((int)ContentType.Category, categoryId),
                CategoryUrl = category.UrlId.HasValue ? new UrlService().GetUrlByUrlId(category.UrlId.Value) : null
            };
            // The FixedUrl inside the information also becomes a new one when null, so
            // SaveFixedUrl can later read its Url and PageId without a null check.
            information.FixedUrlInformation.FixedUrl = information.FixedUrlInformation.FixedUrl ?? new FixedUrl();
            // The parameters come from the same query as GetCategoryParametersByCategoryId, in
            // parameter type order.
            information.Parameters.AddRange(this.GetCategoryParametersByCategoryId(categoryId));
            // Specifications are read for this one category, passed as a one-element array.
            information.Specifications.AddRange(new ProductService().GetSpecificationInformation(new[] { categoryId }));
            // Search groups, search aspects and guided browses each come from
            // SearchCategoryService for this category id.
            information.SearchGroups.AddRange(searchCategoryService.GetCategorySearchGroupInformation(categoryId));
            information.SearchAspects.AddRange(searchCategoryService.GetCategorySearchAspectInformation(categoryId));
            information.GuidedBrowses.AddRange(searchCategoryService.GetGuidedBrowseInformation(categoryId));
            // Each fixed guided browse costs one more lookup to build its full information, so the
            // number of queries grows with the category's browses.
            foreach (FixedGuidedBrowse fixedGuidedBrowse in searchCategoryService.GetFixedGuidedBrowsesByCategoryId(categoryId))
            {
                information.FixedGuidedBrowses.Add(searchCategoryService.GetFixedGuidedBrowseInformation(fixedGuidedBrowse.Id));
            }

            information.CompletenessFactors.AddRange(new ProductService().GetProductCompletenessFactors(ContentType.Category, categoryId));
            // Search options are loaded last; the collections are filled in place on the
            // information object, not replaced.
            information.CategorySearchOptions.AddRange(searchCategoryService.GetCategorySearchOptions(categoryId));
            return information;
        }

        /// <summary>
        /// Links a new or changed category under its parent (parentCategoryId 0: a department, no link).
        /// </summary>
        public void SaveCategoryTabInformation(int parentCategoryId, Category category, CategoryBranch branch)
        {
            // Nothing is linked for a department (parentCategoryId 0) or when no branch is given.
            // Otherwise the category must already be saved, because its Id becomes the link's
            // sub-category.
            if (parentCategoryId > 0 && branch != null)
            {
                // The parent and child on the branch are overwritten from the arguments, so
                // whatever pair the branch object held is ignored. SaveCategoryBranch then inserts
                // the link or updates the existing one.
                branch.CategoryId = parentCategoryId;
                branch.SubcategoryId = category.Id;
                this.SaveCategoryBranch(branch);
            }
        }

        /// <summary>
        /// Saves the category's fixed URL and its settings. A new category's URL is its parent's (or, for a department, the site
        /// root) followed by its formatted name; its page is the one its type shows on unless one was chosen.
        /// </summary>
        public void SaveFixedUrl(Category category, FixedUrlInformation fixedUrlInformation, int siteId, int parentCategoryId, int trunkCategoryId, int grandparentCategoryId, CategorySearchOptionCollection searchOptions)
        {
            FixedUrlService fixedUrlService = new FixedUrlService();
            // The FixedUrl is changed in place, and the same object is saved below as part of
            // fixedUrlInformation.
            FixedUrl fixedUrl = fixedUrlInformation.FixedUrl;
            // A URL is generated only when it is empty; a URL already set is kept as given.
            if (string.IsNullOrEmpty(fixedUrl.Url))
            {
                // A sub-category uses its parent's fixed URL as the prefix; a department, or a
                // parent without a fixed URL, starts from the root "/".
                FixedUrl parentUrl = parentCategoryId > 0 ? fixedUrlService.GetFixedUrl(ContentType.Category, parentCategoryId) : null;
                // The parent's URL is used as stored, followed by the formatted name and a closing
                // slash. If the parent's URL is "/tools/" and StringHelper.FormatUrl returns
                // "drills", the result is "/tools/drills/". URLs generated here always end in a
                // slash, so the next level's concatenation stays well formed.
                fixedUrl.Url = (parentUrl == null ? "/" : parentUrl.Url) + StringHelper.FormatUrl(category.Name) + "/";
            }

            // PageId 0 means no page was chosen, so the page named by GetDefaultPageName is looked
            // up for the site.
            if (fixedUrl.PageId == 0)
            {
                Page page = new SiteService().GetPage(siteId, GetDefaultPageName(category));
                // When the site has no page of that name, PageId stays 0.
                fixedUrl.PageId = page == null ? 0 : page.Id;
            }

            // The query string carries the parent and grandparent ids when they are above 0:
            // parent 12 and grandparent 3 give "pcatid=12&gpcatid=3", and a department with
            // neither gives an empty string.
            List<string> query = new List<string>();
            if (parentCategoryId > 0)
            {
                query.Add("pcatid=" + parentCategoryId.ToString(CultureInfo.InvariantCulture));
            }

            if (grandparentCategoryId > 0)
            {
                query.Add("gpcatid=" + grandparentCategoryId.ToString(CultureInfo.InvariantCulture));
            }

            // These fields are set on every save, overriding whatever the caller put there, and
            // the URL is always saved enabled.
            fixedUrl.SiteId = siteId;
            fixedUrl.ContentType = ContentType.Category;
            fixedUrl.ContentId = category.Id;
            fixedUrl.QueryString = string.Join("&", query);
            fixedUrl.Enabled = true;
            // The whole information object is saved, including the FixedUrl changed above;
            // category.Id must already be set.
            fixedUrlService.SaveFixedUrl(fixedUrlInformation);
        }

        /// <summary>
        /// Saves the category's metadata (content type Category); Id is set to the row's.
        /// </summary>
        public void SaveCategoryMetadata(Category category, ContentMetadata metadata)
        {
            // Site, content type and content id come from the category, so its Id must already be
            // set. The metadata is always saved enabled.
            metadata.SiteId = category.SiteId;
            metadata.ContentType = ContentType.Category;
            metadata.ContentId = category.Id;
            metadata.Enabled = true;
            new ContentService().SaveContentMetadata(metadata);
        }

        /// <summary>
        /// Saves on which pages the metadata shows (page_to_content_metadata of the metadata's content).
        /// </summary>
        public void SaveCategoryPageContentMetadata(ContentMetadataPageCollection pages)
        {
            foreach (ContentMetadataPage page in pages)
            {
                // One argument object is shared by the update and the insert.
                var args = new { page.ContentMetadataId, page.PageId, page.Displayed };
                // The update finds the page's row for the metadata's content by joining
                // content_metadata for its content type and id. A result of 0 rows means that page
                // has no row yet.
                if (DataAccess.Execute(
                    "UPDATE page_to_content_metadata p SET displayed = @Displayed FROM content_metadata m WHERE m.content_metadata_id = @ContentMetadataId " +
                    "AND p.content_type_id = m.content_type_id AND p.content_id = m.content_id AND p.page_id = @PageId",
                    args) == 0)
                {
                    // The insert reads the content type and id from the metadata row itself. If
                    // the metadata id has no row, the SELECT yields nothing and nothing is
                    // inserted.
                    DataAccess.Execute(
                        "INSERT INTO page_to_content_metadata (page_id, content_type_id, content_id, displayed) SELECT @PageId, content_type_id, content_id, @Displayed " +
                        "FROM content_metadata WHERE content_metadata_id = @ContentMetadataId",
                        args);
                }
            }
        }

        /// <summary>
        /// Links the categories of the fixed guided browses that the category embeds (its ParameterFixedGuidedBrowseIds parameter)
        /// under the category.
        /// </summary>
        public void ChangeCategoryHierarchyUsingFixedGuidedBrowseData(Category category, CategoryParameterCollection parameters, FixedGuidedBrowseInformationCollection fixedGuidedBrowses)
        {
            // Only the parameter of type ParameterFixedGuidedBrowseIds is used; without it, or
            // with an empty value, there is nothing to link.
            CategoryParameter embedded = parameters.FirstOrDefault(p => p.ParameterType == ParameterType.ParameterFixedGuidedBrowseIds);
            if (embedded == null || string.IsNullOrEmpty(embedded.ParameterValue))
            {
                return;
            }

            SearchCategoryService searchCategoryService = new SearchCategoryService();
            // The parameter value is passed to SearchCategoryService exactly as stored, and each
            // fixed guided browse it yields names a category to put under this one.
            foreach (FixedGuidedBrowse fixedGuidedBrowse in searchCategoryService.GetFixedGuidedBrowseCollection(embedded.ParameterValue))
            {
                // A browse's category is skipped when it is this category, when it is one of this
                // category's ancestors (linking it would close a loop), or when it is already
                // linked here. Each check is a separate query per browse.
                if (fixedGuidedBrowse.CategoryId != category.Id && !this.IsParentCategory(category.Id, fixedGuidedBrowse.CategoryId) && !this.IsAssociatedCategory(category.Id, fixedGuidedBrowse.CategoryId))
                {
                    // New links are enabled branches; their other fields keep the defaults of a
                    // new CategoryBranch.
                    this.SaveCategoryBranch(new CategoryBranch { CategoryId = category.Id, SubcategoryId = fixedGuidedBrowse.CategoryId, BranchType = CategoryBranchType.Branch, Enabled = true });
                }
            }
        }

        /// <summary>
        /// Makes the category's specification types those of the list: the others go, new ones (Id 0) are added, the rest updated.
        /// </summary>
        public void SaveCategorySpecifications(Category category, SpecificationInformationCollection specifications)
        {
            // Rows whose id is not among the list's stored ids are deleted first. Ids of 0 are
            // kept out of the list because those entries have no row yet. With an empty list, or
            // one holding only new entries, the keep array is empty, ANY over it is false, and
            // every specification type of the category is deleted.
            DataAccess.Execute(
                "DELETE FROM category_specification_type WHERE category_id = @categoryId AND NOT (category_specification_type_id = ANY (@keep))",
                new { categoryId = category.Id, keep = specifications.Select(s => s.CategorySpecificationType.Id).Where(id => id > 0).ToArray() });
            // Each entry is then upserted on the category and specification type pair, and the row
            // id is written back to it, so new entries receive real ids.
            foreach (SpecificationInformation specification in specifications)
            {
                CategorySpecificationType type = specification.CategorySpecificationType;
                // The entry is attached to this category whatever CategoryId it held.
                type.CategoryId = category.Id;
                type.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO category_specification_type (category_id, specification_type_id, enabled, sort_order, show_in_matrix, display_name, " +
                    "spec_display_length, css_width, show_in_horizontal_matrix) VALUES (@CategoryId, @SpecificationTypeId, @Enabled, @SortOrder, @ShowInMatrix, " +
                    "@DisplayName, @SpecDisplayLength, @CssWidth, @ShowInHorizontalMatrix) ON CONFLICT (category_id, specification_type_id) DO UPDATE SET " +
                    "enabled = excluded.enabled, sort_order = excluded.sort_order, show_in_matrix = excluded.show_in_matrix, display_name = excluded.display_name, " +
                    "spec_display_length = excluded.spec_display_length, css_width = excluded.css_width, show_in_horizontal_matrix = excluded.show_in_horizontal_matrix " +
                    "RETURNING category_specification_type_id",
                    new
                    {
                        type.CategoryId,
                        type.SpecificationTypeId,
                        type.Enabled,
                        type.SortOrder,
                        type.ShowInMatrix,
                        type.DisplayName,
                        type.SpecDisplayLength,
                        type.CssWidth,
                        type.ShowInHorizontalMatrix
                    });
            }
        }

        /// <summary>
        /// Saves the category's associations with other content: new ones (Id 0) are added, the others updated, the deleted ones go.
        /// </summary>
        public void SaveCategoryAssociations(Category category, ContentToContentCollection associations, ContentToContentCollection deletedAssociations)
        {
            ContentService contentService = new ContentService();
            // Only associations with a stored id are deleted; those with Id 0 were never saved and
            // are simply dropped.
            foreach (ContentToContent association in deletedAssociations.Where(a => a.Id > 0))
            {
                contentService.DeleteContentToContentById(association.Id);
            }

            // The deleted list is emptied so that saving again with the same collections does not
            // delete the same rows a second time.
            deletedAssociations.Clear();
            // Each remaining association is pointed at this category as its associated content,
            // with the category's site, before ContentService saves it.
            foreach (ContentToContent association in associations)
            {
                association.AssociatedContentType = ContentType.Category;
                association.AssociatedContentId = category.Id;
                association.AssociatedSiteId = category.SiteId;
                contentService.SaveContentToContent(association);
            }
        }

        public void SaveCategorySearchGroups(Category category, CategorySearchGroupInformationCollection searchGroups)
        {
            // The groups are saved against the category's id, so the category must already be
            // stored.
            new SearchCategoryService().SaveCategorySearchGroups(category.Id, searchGroups);
        }

        public void SaveCategorySearchAspects(Category category, CategorySearchAspectInformationCollection searchAspects)
        {
            // Saved against the category's id through SearchCategoryService, like the search
            // groups.
            new SearchCategoryService().SaveCategorySearchAspects(category.Id, searchAspects);
        }

        public void SaveCategoryGuidedBrowses(Category category, GuidedBrowseInformationCollection guidedBrowses)
        {
            // The guided browses are saved against the category's id through
            // SearchCategoryService.
            new SearchCategoryService().SaveGuidedBrowses(category.Id, guidedBrowses);
        }

        /// <summary>
        /// Saves the category's fixed guided browses; idMapping gets, for each, its saved id mapped to the id it had before
        /// (a new one's temporary id).
        /// </summary>
        public void SaveCategoryFixedGuidedBrowses(Category category, FixedGuidedBrowseInformationCollection fixedGuidedBrowses, Dictionary<int, int> idMapping)
        {
            // SearchCategoryService fills idMapping, so the caller passes a dictionary and reads
            // the mapped ids after the call.
            new SearchCategoryService().SaveFixedGuidedBrowses(category.Id, fixedGuidedBrowses, idMapping);
        }

        public void SaveCategoryProductCompletenessFactors(Category category, ProductCompletenessFactorCollection factors)
        {
            // Completeness factors are stored against the Category content type and the category's
            // id.
            new ProductService().SaveProductCompletenessFactors(ContentType.Category, category.Id, factors);
        }

        /// <summary>
        /// Makes the generated category's search options those of the list.
        /// </summary>
        public void SaveCategorySearchOptions(Category category, CategorySearchOptionCollection searchOptions)
        {
            // Options whose search_option_id is not in the list are deleted; an empty list deletes
            // every option of the category.
            DataAccess.Execute(
                "DELETE FROM category_search_option WHERE category_id = @categoryId AND NOT (search_option_id = ANY (@keep))",
                new { categoryId = category.Id, keep = searchOptions.Select(o => o.SearchOptionId).ToArray() });
            foreach (CategorySearchOption option in searchOptions)
            {
                // Each option is attached to this category before the upsert.
                option.CategoryId = category.Id;
                // The conflict clause sets search_option_id to the value it already has. It is
                // there because ON CONFLICT DO NOTHING returns no row, whereas DO UPDATE lets
                // RETURNING give the existing row's id. Each option receives that row id.
                option.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO category_search_option (category_id, search_option_id) VALUES (@CategoryId, @SearchOptionId) " +
                    "ON CONFLICT (category_id, search_option_id) DO UPDATE SET search_option_id = excluded.search_option_id RETURNING category_search_option_id",
                    new { option.CategoryId, option.SearchOptionId });
            }
        }

        /// <summary>
        /// Saves a category of the Add/Edit Category page as one: the category, its link under the parent, specification types,
        /// parameters, fixed URL and metadata.
        /// </summary>
        public void SaveCategoryInformation(int parentCategoryId, Category category, CategoryBranch branch, SpecificationInformationCollection specifications, CategoryParameterCollection parameters, FixedUrl fixedUrl, ContentMetadata metadata)
        {
            // Every step runs inside one ambient TransactionScope. If any step throws, Complete is
            // never called, and disposing the scope ends it without committing.
            using (TransactionScope scope = new TransactionScope())
            {
                // The category is saved first because each following step reads category.Id, which
                // an insert sets.
                this.SaveCategory(category);
                this.SaveCategoryTabInformation(parentCategoryId, category, branch);
                this.SaveCategorySpecifications(category, specifications);
                this.SaveCategoryParameters(category, parameters);
                // A null fixed URL skips this step. The URL is otherwise saved as given, with only
                // its ContentId set, unlike SaveFixedUrl, which fills in the URL, page and other
                // fields.
                if (fixedUrl != null)
                {
                    fixedUrl.ContentId = category.Id;
                    new FixedUrlService().SaveFixedUrl(new FixedUrlInformation { FixedUrl = fixedUrl });
                }

                // A null metadata skips this step; otherwise SaveCategoryMetadata stamps it with
                // the category's site and id.
                if (metadata != null)
                {
                    this.SaveCategoryMetadata(category, metadata);
                }

                // Reached only when every step succeeded; the commit happens when the using block
                // disposes the scope.
                scope.Complete();
            }
        }

        #endregion

        #region Private methods

        private const string OrphanCondition =
            "c.site_id = @siteId AND c.category_type_id <> @department AND NOT EXISTS (SELECT 1 FROM category_branch b WHERE b.subcategory_id = c.category_id)";

        /// <summary>
        /// The page on which a category of its type and matrix type shows.
        /// </summary>
        private static string GetDefaultPageName(Category category)
        {
            // The matrix types Category, CategoryMatrix and VerticalAdvisor take precedence: they
            // always give CategoryMatrix, whatever the category's place in the hierarchy.
            if (category.MatrixType == MatrixType.Category || category.MatrixType == MatrixType.CategoryMatrix || category.MatrixType == MatrixType.VerticalAdvisor)
            {
                return "CategoryMatrix";
            }

            // Otherwise a leaf category gives VendorMatrix for the two vendor matrix types and
            // VerticalMatrix for any other, and a non-leaf category gives ProductDirectoryBranch.
            if (category.IsLeaf())
            {
                return category.MatrixType == MatrixType.Vendor || category.MatrixType == MatrixType.VendorMatrix ? "VendorMatrix" : "VerticalMatrix";
            }

            return "ProductDirectoryBranch";
        }

        /// <summary>
        /// An ORDER BY of a grid's sort expression (name, id, created, modified, sortorder) and direction; else the default.
        /// </summary>
        private static string OrderBy(string sortExpression, string sortOrder, string defaultOrder)
        {
            string column;
            // Null becomes empty, and the sort name is matched case-insensitively. Only these five
            // names map to a column, and the column text is fixed here, so the caller's string
            // never reaches the SQL.
            switch ((sortExpression ?? string.Empty).ToLowerInvariant())
            {
                case "name":
                    column = "c.category_name";
                    break;
                case "id":
                    column = "c.category_id";
                    break;
                case "created":
                    column = "c.created";
                    break;
                case "modified":
                    column = "c.modified";
                    break;
                case "sortorder":
                    column = "c.sort_order";
                    break;
                default:
                    // An unknown or empty sort name returns the default unchanged, and sortOrder
                    // is then ignored even when it is desc.
                    return defaultOrder;
            }

            // The direction applies to the single chosen column: ("Name", "DESC") gives
            // "c.category_name DESC", and any other direction gives ASC.
            return column + (string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC");
        }

        /// <summary>
        /// Runs an unpaged category query and sets TotalCount to the number of rows read, so
        /// unpaged lists carry a TotalCount just as paged ones do.
        /// </summary>
        private static CategoryCollection Categories(string sql, object args)
        {
            CategoryCollection categories = new CategoryCollection();
            categories.AddRange(DataAccess.Query(sql, args, ReadCategory));
            // Without paging, the count of all rows equals the count read.
            categories.TotalCount = categories.Count;
            return categories;
        }

        /// <summary>
        /// One page (@offset, @count) of the categories that fromAndWhere selects, with the count of all in TotalCount.
        /// </summary>
        private static CategoryCollection CategoryPage(string fromAndWhere, object args, string orderBy)
        {
            CategoryCollection categories = new CategoryCollection();
            int total;
            // count(*) OVER () is added to the column list in place of the removed FROM, so
            // fromAndWhere must start with "FROM category c". The window count covers every row
            // matching the WHERE before OFFSET and LIMIT apply, so a page of 20 out of 135 matches
            // reports 135. DataAccess.QueryPage returns that total through its out parameter.
            categories.AddRange(DataAccess.QueryPage(
                CategoryColumns.Replace(" FROM category c", ", count(*) OVER () AS total_count ") + fromAndWhere + " ORDER BY " + orderBy + " OFFSET @offset LIMIT @count",
                args,
                ReadCategory,
                out total));
            // TotalCount is the count of all matches, not the size of this page.
            categories.TotalCount = total;
            return categories;
        }

        /// <summary>
        /// Maps a row selected with CategoryColumns and needs every column listed there. A null
        /// url_id maps to a null UrlId, and the type ids are cast to their enums as read.
        /// </summary>
        private static Category ReadCategory(IDataRecord record)
        {
            return new Category
            {
                Id = record.Get<int>("category_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("category_name"),
                ShortName = record.Get<string>("short_name"),
                Description = record.Get<string>("description"),
                Specification = record.Get<string>("specification"),
                Type = (CategoryType)record.Get<int>("category_type_id"),
                MatrixType = (MatrixType)record.Get<int>("matrix_type_id"),
                Enabled = record.Get<bool>("enabled"),
                Hidden = record.Get<bool>("hidden"),
                IsSearchCategory = record.Get<bool>("is_search_category"),
                HasImage = record.Get<bool>("has_image"),
                AutoGenerated = record.Get<bool>("auto_generated"),
                SortOrder = record.Get<int>("sort_order"),
                UrlId = record.Get<int?>("url_id"),
                Created = record.Get<DateTime>("created"),
                Modified = record.Get<DateTime>("modified")
            };
        }

        /// <summary>
        /// Maps a row selected with BranchColumns; branch_type_id is cast to CategoryBranchType as
        /// read.
        /// </summary>
        private static CategoryBranch ReadBranch(IDataRecord record)
        {
            return new CategoryBranch
            {
                Id = record.Get<int>("category_branch_id"),
                CategoryId = record.Get<int>("category_id"),
                SubcategoryId = record.Get<int>("subcategory_id"),
                BranchType = (CategoryBranchType)record.Get<int>("branch_type_id"),
                Enabled = record.Get<bool>("enabled"),
                Hidden = record.Get<bool>("hidden"),
                SortOrder = record.Get<int>("sort_order"),
                DisplayName = record.Get<string>("display_name"),
                DisplayInDigestView = record.Get<bool>("display_in_digest_view"),
                JumpPageDisplayName = record.Get<string>("jump_page_display_name")
            };
        }

        /// <summary>
        /// Maps a row selected with ParameterColumns; parameter_type_id is cast to ParameterType as
        /// read.
        /// </summary>
        private static CategoryParameter ReadParameter(IDataRecord record)
        {
            return new CategoryParameter
            {
                Id = record.Get<int>("category_parameter_id"),
                CategoryId = record.Get<int>("category_id"),
                ParameterType = (ParameterType)record.Get<int>("parameter_type_id"),
                ParameterValue = record.Get<string>("parameter_value"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion

        #region Autocompletes and pickers

        /// <summary>
        /// The site's categories of the category types (all for none), enabled or not (either for null), of the vendor (any for
        /// null). A product's type does not narrow the categories here.
        /// </summary>
        private const string PickerCategories =
            "FROM category c WHERE c.site_id = @siteId AND (@categoryTypes::integer[] IS NULL OR c.category_type_id = ANY (@categoryTypes)) " +
            "AND (@enabled::boolean IS NULL OR c.enabled = @enabled) " +
            "AND (@vendorId::integer IS NULL OR EXISTS (SELECT 1 FROM category_vendor cv WHERE cv.category_id = c.category_id AND cv.vendor_id = @vendorId))";

        /// <summary>
        /// One page (1-based pageIndex) by name of the site's categories of the category type (every type for null), with the count of all.
        /// </summary>
        public CategoryCollection GetCategoriesBySiteIdCategoryTypePageSizePageIndex(int siteId, int pageIndex, int pageSize, int? categoryType,
            ProductType? productType, bool? enabled, int? vendorId)
        {
            // The single int type is formatted as text and parsed back through ParseCategoryTypes,
            // so a null type means every type and a number parses as that CategoryType value.
            // Math.Max treats a pageIndex of 0 or below as the first page: pageIndex 2 with
            // pageSize 25 gives offset 25. Ordering by name with id as the tiebreaker keeps pages
            // from overlapping when names repeat.
            return CategoryPage(
                PickerCategories,
                new { siteId, categoryTypes = ParseCategoryTypes(categoryType.HasValue ? categoryType.Value.ToString(CultureInfo.InvariantCulture) : null), enabled, vendorId, offset = Math.Max(pageIndex - 1, 0) * pageSize, count = pageSize },
                "c.category_name, c.category_id");
        }

        /// <summary>
        /// One page (1-based pageIndex) by name of the site's categories of the category types (a comma-separated list of
        /// CategoryType names or values; every type for none), with the count of all.
        /// </summary>
        public CategoryCollection GetCategoriesByCategoryTypes(int siteId, int pageIndex, int pageSize, string categoryTypes, ProductType? productType,
            bool? enabled, int? vendorId)
        {
            // The type list is parsed while the arguments are built, so an unknown type name
            // throws before any query runs.
            return CategoryPage(
                PickerCategories,
                new { siteId, categoryTypes = ParseCategoryTypes(categoryTypes), enabled, vendorId, offset = Math.Max(pageIndex - 1, 0) * pageSize, count = pageSize },
                "c.category_name, c.category_id");
        }

        /// <summary>
        /// At most pageSize of the site's categories of the category type (every type for null) whose names start with the text (any case).
        /// </summary>
        public CategoryCollection GetCategoriesBySiteIdCategoryTypeLikeCategoryName(int siteId, string categoryName, CategoryType? categoryType,
            ProductType? productType, int pageSize, bool? enabled, int? vendorId)
        {
            // The enum is passed by name, so CategoryType.Leaf reaches ParseCategoryTypes as
            // "Leaf" and widens to every leaf type.
            return this.GetCategoriesBySiteIdCategoryTypesLikeCategoryName(
                siteId, categoryName, categoryType.HasValue ? categoryType.Value.ToString() : null, productType, pageSize, enabled, vendorId);
        }

        /// <summary>
        /// At most pageSize of the site's categories of the category types (as GetCategoriesByCategoryTypes reads them) whose names
        /// start with the text (any case).
        /// </summary>
        public CategoryCollection GetCategoriesBySiteIdCategoryTypesLikeCategoryName(int siteId, string categoryName, string categoryTypes,
            ProductType? productType, int pageSize, bool? enabled, int? vendorId)
        {
            // Always the first page (offset 0). A null name becomes empty, giving the pattern '%',
            // which matches every name.
            return CategoryPage(
                PickerCategories + " AND c.category_name ILIKE @categoryName || '%'",
                new { siteId, categoryName = categoryName ?? string.Empty, categoryTypes = ParseCategoryTypes(categoryTypes), enabled, vendorId, offset = 0, count = pageSize },
                "c.category_name, c.category_id");
        }

        /// <summary>
        /// At most pageSize of the site's categories whose names start with the text (any case), of the category types (all for none),
        /// search categories or not (isSearch), made by the platform or not (isAutoGenerated); isFlat leaves out the categories that
        /// have sub-categories.
        /// </summary>
        public CategoryCollection GetCategoriesBySearchFilters(int siteId, string categoryName, int pageSize, bool? enabled, int? vendorId,
            int[] categoryTypeIds, bool isFlat, bool isSearch, bool isAutoGenerated)
        {
            // isSearch and isAutoGenerated are plain bools and always filter, so one call returns
            // either search categories or non-search ones, never both. isFlat keeps only
            // categories that are no link's parent. A null or empty type array becomes null, which
            // the shared condition reads as every type.
            return CategoryPage(
                PickerCategories + " AND c.category_name ILIKE @categoryName || '%' AND c.is_search_category = @isSearch AND c.auto_generated = @isAutoGenerated " +
                "AND (NOT @isFlat OR NOT EXISTS (SELECT 1 FROM category_branch b WHERE b.category_id = c.category_id))",
                new
                {
                    siteId,
                    categoryName = categoryName ?? string.Empty,
                    categoryTypes = categoryTypeIds != null && categoryTypeIds.Length > 0 ? categoryTypeIds : null,
                    enabled,
                    vendorId,
                    isSearch,
                    isAutoGenerated,
                    isFlat,
                    offset = 0,
                    count = pageSize
                },
                "c.category_name, c.category_id");
        }

        /// <summary>
        /// The category types of a comma-separated list of CategoryType names or values (Leaf: every leaf type), or null for none.
        /// </summary>
        private static int[] ParseCategoryTypes(string categoryTypes)
        {
            // Null, empty or whitespace-only text means no type filter. It is returned as null so
            // the SQL's IS NULL test matches.
            if (string.IsNullOrWhiteSpace(categoryTypes))
            {
                return null;
            }

            // Each comma-separated entry is trimmed and parsed by Enum.Parse, ignoring case. That
            // accepts names or numbers, so "department, 5" gives Department and the value 5, and
            // an unknown name throws. Empty entries from doubled commas are dropped. Leaf widens
            // to every CategoryType value for which a Category with just that Type reports IsLeaf.
            // Duplicates are kept, which ANY in the SQL tolerates.
            return categoryTypes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(type => (CategoryType)Enum.Parse(typeof(CategoryType), type.Trim(), true))
                .SelectMany(type => type == CategoryType.Leaf ? Enum.GetValues(typeof(CategoryType)).Cast<CategoryType>().Where(leaf => new Category { Type = leaf }.IsLeaf()) : new[] { type })
                .Select(type => (int)type)
                .ToArray();
        }

        #endregion

        /// <summary>
        /// The vendor's category associations.
        /// </summary>
        public CategoryVendorCollection GetCategoryVendors(int vendorId)
        {
            CategoryVendorCollection categoryVendors = new CategoryVendorCollection();
            // Every association of the vendor, enabled or not, in category_vendor_id order.
            categoryVendors.AddRange(DataAccess.Query(
                "SELECT category_vendor_id, category_id, vendor_id, enabled FROM category_vendor WHERE vendor_id = @vendorId ORDER BY category_vendor_id",
                new { vendorId },
                ReadCategoryVendor));
            return categoryVendors;
        }

        /// <summary>
        /// The association of the vendor with the category, or null.
        /// </summary>
        public CategoryVendor GetCategoryVendor(int categoryId, int vendorId)
        {
            // Looked up by the category and vendor pair rather than by the link's own id.
            return DataAccess.QuerySingle(
                "SELECT category_vendor_id, category_id, vendor_id, enabled FROM category_vendor WHERE category_id = @categoryId AND vendor_id = @vendorId",
                new { categoryId, vendorId },
                ReadCategoryVendor);
        }

        /// <summary>
        /// Maps a row selected with the four category_vendor columns used by the two vendor-link
        /// queries above.
        /// </summary>
        private static CategoryVendor ReadCategoryVendor(IDataRecord record)
        {
            return new CategoryVendor
            {
                Id = record.Get<int>("category_vendor_id"),
                CategoryId = record.Get<int>("category_id"),
                VendorId = record.Get<int>("vendor_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #region Products

        /// <summary>
        /// The product's categories, each with the product's link to it, by name.
        /// </summary>
        public ProductCategoryInformationCollection GetProductCategoryInformationByProductId(int productId)
        {
            ProductCategoryInformationCollection categories = new ProductCategoryInformationCollection();
            // CategoryColumns is extended with the link's columns by the same replacement that
            // CategoryPage uses. The link's enabled is aliased link_enabled because ReadCategory
            // reads the category's own enabled column by that name. Each link to this product
            // gives one row.
            categories.AddRange(DataAccess.Query(
                CategoryColumns.Replace(" FROM category c", ", pc.product_to_category_id, pc.product_id, pc.enabled AS link_enabled FROM category c") +
                " JOIN product_to_category pc ON pc.category_id = c.category_id WHERE pc.product_id = @productId ORDER BY c.category_name",
                new { productId },
                r => new ProductCategoryInformation
                {
                    Category = ReadCategory(r),
                    ProductCategory = new ProductCategory
                    {
                        Id = r.Get<int>("product_to_category_id"),
                        ProductId = r.Get<int>("product_id"),
                        CategoryId = r.Get<int>("category_id"),
                        Enabled = r.Get<bool>("link_enabled")
                    }
                }));
            return categories;
        }

        /// <summary>
        /// The categories of any of the products (ids separated by commas), each once, by name.
        /// </summary>
        public CategoryCollection GetCategoriesByProductId(string productIds)
        {
            // The IN subquery returns each category once, even when several of the listed products
            // share it. StringHelper turns the comma-separated ids into an integer array for ANY.
            return Categories(
                CategoryColumns + " WHERE c.category_id IN (SELECT category_id FROM product_to_category WHERE product_id = ANY (@productIds)) ORDER BY c.category_name",
                new { productIds = StringHelper.GetIntegerListFromCommaSeparatedList(productIds).ToArray() });
        }

        #endregion
    }
}
