/*
 * Stores exhibitions and, under each one, its categories, its vendors with their specials, and the
 * links that place a vendor in a category with a sort order, using SQL run through DataAccess.
 * Reads are single-row lookups or paged lists. A paged list runs a count query for TotalCount,
 * then a page query built from a column prefix, an ORDER BY with an id tie-breaker and the shared
 * OFFSET/LIMIT suffix fed by Offset and Count. Saves of an exhibition, a category or an exhibition
 * vendor run inside a TransactionScope together with their fixed URL through SaveContentFixedUrl,
 * so the row and its URL commit or roll back together.
 */
using System;
using System.Data;
using System.Linq;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The sites' exhibitions (table exhibition), their categories, vendors with their specials, and the vendors of each category
    /// in its sort order. An exhibition and a category have a fixed URL (content types Exhibition and ExhibitionCategory).
    /// </summary>
    public class ExhibitionService
    {
        /// <summary>
        /// Column prefixes: each matches the columns its Read mapper reads, and every query built
        /// on one appends its own WHERE clause.
        /// </summary>
        private const string ExhibitionColumns =
            "SELECT exhibition_id, site_id, exhibition_name, title, description, start_date, end_date, logo_name, article_id, enabled FROM exhibition";

        private const string CategoryColumns =
            "SELECT exhibition_category_id, exhibition_id, category_name, description, enabled, sort_order, image_name FROM exhibition_category";

        private const string VendorColumns =
            "SELECT exhibition_vendor_id, exhibition_id, vendor_id, article_id, booth, description, logo_name, enabled FROM exhibition_vendor";

        private const string CategoryVendorColumns =
            "SELECT exhibition_category_to_exhibition_vendor_id, exhibition_category_id, exhibition_vendor_id, sort_order FROM exhibition_category_to_exhibition_vendor";

        private const string SpecialColumns =
            "SELECT exhibition_vendor_special_id, exhibition_vendor_id, title, description, image_name, enabled FROM exhibition_vendor_special";

        #region Exhibitions

        /// <summary>
        /// The exhibition, or null.
        /// </summary>
        public Exhibition GetExhibition(int exhibitionId)
        {
            return DataAccess.QuerySingle(ExhibitionColumns + " WHERE exhibition_id = @exhibitionId", new { exhibitionId }, ReadExhibition);
        }

        /// <summary>
        /// The site's exhibitions from startIndex to endIndex (1-based, latest start first), with the count of all in TotalCount.
        /// </summary>
        public ExhibitionCollection GetExhibitionBySiteIdPageList(int siteId, int startIndex, int endIndex)
        {
            ExhibitionCollection exhibitions = new ExhibitionCollection();
            // The count covers every exhibition of the site, disabled ones too. It is taken apart
            // from the page, so it is the total for a pager rather than the number of rows
            // returned.
            exhibitions.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM exhibition WHERE site_id = @siteId", new { siteId }));
            // Newest start first, with exhibition_id as tie-breaker so that rows with the same
            // start date keep a fixed order from page to page. For startIndex 11 and endIndex 20
            // the query gets offset 10 and count 10.
            exhibitions.AddRange(DataAccess.Query(
                ExhibitionColumns + " WHERE site_id = @siteId ORDER BY start_date DESC, exhibition_id DESC" + Page,
                new { siteId, offset = Offset(startIndex), count = Count(startIndex, endIndex) },
                ReadExhibition));
            return exhibitions;
        }

        /// <summary>
        /// Adds (Id 0) or updates the exhibition, and its fixed URL when that has a URL.
        /// </summary>
        public void SaveExhibitionInformation(Exhibition exhibition, FixedUrl fixedUrl)
        {
            // The exhibition row and its fixed URL are written in one ambient transaction; if
            // anything throws before Complete, disposing the scope rolls both back.
            using (TransactionScope scope = new TransactionScope())
            {
                const string Values = "@SiteId, @Name, @Title, @Description, @StartDate, @EndDate, @LogoName, @ArticleId, @Enabled";
                const string Columns = "site_id, exhibition_name, title, description, start_date, end_date, logo_name, article_id, enabled";
                // An Id above 0 updates and anything else inserts. The UPDATE uses PostgreSQL's
                // row form SET (cols) = (values), and the entity itself is the parameter object,
                // so its property names must match the @-names in Values.
                if (exhibition.Id > 0)
                {
                    DataAccess.Execute("UPDATE exhibition SET (" + Columns + ") = (" + Values + ") WHERE exhibition_id = @Id", exhibition);
                }
                else
                {
                    // The generated key is written back before the fixed URL is saved, so a new
                    // exhibition's URL gets its real content id.
                    exhibition.Id = (int)DataAccess.ExecuteScalar("INSERT INTO exhibition (" + Columns + ") VALUES (" + Values + ") RETURNING exhibition_id", exhibition);
                }

                SaveContentFixedUrl(fixedUrl, exhibition.Id);
                scope.Complete();
            }
        }

        /// <summary>
        /// Deletes the exhibition with its categories, vendors and specials, and their fixed URLs.
        /// </summary>
        public void DeleteExhibitionInformation(int exhibitionId)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                // Removes the fixed URLs of the exhibition and of every category under it. The
                // subquery reads the exhibition's category rows, so this runs before the
                // exhibition row is deleted.
                DataAccess.Execute(
                    "DELETE FROM fixed_url WHERE (content_type_id = @exhibitionType AND content_id = @exhibitionId) OR (content_type_id = @categoryType AND content_id IN " +
                    "(SELECT exhibition_category_id FROM exhibition_category WHERE exhibition_id = @exhibitionId))",
                    new { exhibitionId, exhibitionType = (int)ContentType.Exhibition, categoryType = (int)ContentType.ExhibitionCategory });
                // Runs in the same scope as the URL delete, so a failure here also restores the
                // URLs.
                DataAccess.Execute("DELETE FROM exhibition WHERE exhibition_id = @exhibitionId", new { exhibitionId });
                scope.Complete();
            }
        }

        #endregion

        #region Categories

        /// <summary>
        /// The category, or null.
        /// </summary>
        public ExhibitionCategory GetExhibitionCategory(int exhibitionCategoryId)
        {
            return DataAccess.QuerySingle(CategoryColumns + " WHERE exhibition_category_id = @exhibitionCategoryId", new { exhibitionCategoryId }, ReadCategory);
        }

        /// <summary>
        /// The exhibition's categories from startIndex to endIndex (1-based, in sort order), with the count of all in TotalCount.
        /// </summary>
        public ExhibitionCategoryCollection GetExhibitionCategoriesByExhibitionIdPageList(int exhibitionId, int startIndex, int endIndex)
        {
            ExhibitionCategoryCollection categories = new ExhibitionCategoryCollection();
            categories.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM exhibition_category WHERE exhibition_id = @exhibitionId", new { exhibitionId }));
            // Orders by sort order first, then name and id, so categories with equal sort_order
            // come alphabetically and paging stays stable.
            categories.AddRange(DataAccess.Query(
                CategoryColumns + " WHERE exhibition_id = @exhibitionId ORDER BY sort_order, category_name, exhibition_category_id" + Page,
                new { exhibitionId, offset = Offset(startIndex), count = Count(startIndex, endIndex) },
                ReadCategory));
            return categories;
        }

        /// <summary>
        /// The exhibition's categories in sort order.
        /// </summary>
        public ExhibitionCategoryCollection GetExhibitionCategoriesByExhibitionId(int exhibitionId)
        {
            // Fetches every category by asking for indexes 1 to int.MaxValue: Offset gives 0 and
            // Count gives int.MaxValue - 1 + 1 = int.MaxValue, so LIMIT never cuts the list, and
            // TotalCount is still set.
            return this.GetExhibitionCategoriesByExhibitionIdPageList(exhibitionId, 1, int.MaxValue);
        }

        /// <summary>
        /// Adds (Id 0) or updates the category, and its fixed URL when that has a URL.
        /// </summary>
        public void SaveExhibitionCategoryInformation(ExhibitionCategory exhibitionCategory, FixedUrl fixedUrl)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                const string Values = "@ExhibitionId, @Name, @Description, @Enabled, @SortOrder, @ImageName";
                const string Columns = "exhibition_id, category_name, description, enabled, sort_order, image_name";
                // Same Id test, row-form UPDATE and key write-back as the exhibition save.
                if (exhibitionCategory.Id > 0)
                {
                    DataAccess.Execute("UPDATE exhibition_category SET (" + Columns + ") = (" + Values + ") WHERE exhibition_category_id = @Id", exhibitionCategory);
                }
                else
                {
                    exhibitionCategory.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO exhibition_category (" + Columns + ") VALUES (" + Values + ") RETURNING exhibition_category_id", exhibitionCategory);
                }

                // Runs after the insert so the URL carries the new category id.
                SaveContentFixedUrl(fixedUrl, exhibitionCategory.Id);
                scope.Complete();
            }
        }

        /// <summary>
        /// Deletes the category (its vendors stay in the exhibition) and its fixed URL.
        /// </summary>
        public void DeleteExhibitionCategory(int exhibitionCategoryId)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                // The URL is deleted first in the same scope, so if the category delete fails the
                // URL is kept as well.
                DataAccess.Execute(
                    "DELETE FROM fixed_url WHERE content_type_id = @categoryType AND content_id = @exhibitionCategoryId",
                    new { exhibitionCategoryId, categoryType = (int)ContentType.ExhibitionCategory });
                DataAccess.Execute("DELETE FROM exhibition_category WHERE exhibition_category_id = @exhibitionCategoryId", new { exhibitionCategoryId });
                scope.Complete();
            }
        }

        /// <summary>
        /// The vendors of the category.
        /// </summary>
        public ExhibitionCategoryToExhibitionVendorCollection GetExhibitionCategoryToExhibitionVendorsByExhibitionCategoryId(int exhibitionCategoryId)
        {
            ExhibitionCategoryToExhibitionVendorCollection categoryVendors = new ExhibitionCategoryToExhibitionVendorCollection();
            // Returned in the category's sort order, with the link id breaking ties.
            categoryVendors.AddRange(DataAccess.Query(
                CategoryVendorColumns + " WHERE exhibition_category_id = @exhibitionCategoryId ORDER BY sort_order, exhibition_category_to_exhibition_vendor_id",
                new { exhibitionCategoryId },
                ReadCategoryVendor));
            return categoryVendors;
        }

        /// <summary>
        /// The vendor of a category, or null.
        /// </summary>
        public ExhibitionCategoryToExhibitionVendor GetExhibitionCategoryToExhibitionVendorById(int exhibitionCategoryToExhibitionVendorId)
        {
            return DataAccess.QuerySingle(
                CategoryVendorColumns + " WHERE exhibition_category_to_exhibition_vendor_id = @exhibitionCategoryToExhibitionVendorId",
                new { exhibitionCategoryToExhibitionVendorId },
                ReadCategoryVendor);
        }

        /// <summary>
        /// Adds (Id 0) or updates a vendor of a category (its sort order).
        /// </summary>
        public void SaveExhibitionCategoryToExhibitionVendor(ExhibitionCategoryToExhibitionVendor categoryVendor)
        {
            // No transaction or fixed URL here, since a link row has no URL. The update can also
            // move the link to another category or vendor, not only change its sort order.
            if (categoryVendor.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE exhibition_category_to_exhibition_vendor SET exhibition_category_id = @ExhibitionCategoryId, exhibition_vendor_id = @ExhibitionVendorId, " +
                    "sort_order = @SortOrder WHERE exhibition_category_to_exhibition_vendor_id = @Id",
                    categoryVendor);
            }
            else
            {
                categoryVendor.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO exhibition_category_to_exhibition_vendor (exhibition_category_id, exhibition_vendor_id, sort_order) " +
                    "VALUES (@ExhibitionCategoryId, @ExhibitionVendorId, @SortOrder) RETURNING exhibition_category_to_exhibition_vendor_id",
                    categoryVendor);
            }
        }

        #endregion

        #region Vendors and specials

        /// <summary>
        /// The exhibition vendor, or null.
        /// </summary>
        public ExhibitionVendor GetExhibitionVendorById(int exhibitionVendorId)
        {
            return DataAccess.QuerySingle(VendorColumns + " WHERE exhibition_vendor_id = @exhibitionVendorId", new { exhibitionVendorId }, ReadVendor);
        }

        /// <summary>
        /// The exhibition's vendors from startIndex to endIndex (1-based, by booth), with the count of all in TotalCount.
        /// </summary>
        public ExhibitionVendorCollection GetExhibitionVendorsByExhibitionIdPage(int exhibitionId, int startIndex, int endIndex)
        {
            ExhibitionVendorCollection vendors = new ExhibitionVendorCollection();
            // Counts all vendors of the exhibition, enabled or not.
            vendors.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM exhibition_vendor WHERE exhibition_id = @exhibitionId", new { exhibitionId }));
            // Booth is a string column, so the order is textual (booth 10 sorts before booth 9);
            // the vendor id breaks ties.
            vendors.AddRange(DataAccess.Query(
                VendorColumns + " WHERE exhibition_id = @exhibitionId ORDER BY booth, exhibition_vendor_id" + Page,
                new { exhibitionId, offset = Offset(startIndex), count = Count(startIndex, endIndex) },
                ReadVendor));
            return vendors;
        }

        /// <summary>
        /// The categories that the exhibition vendor is in.
        /// </summary>
        public ExhibitionCategoryToExhibitionVendorCollection GetExhibitionCategoryToExhibitionVendorCollectionByVendorIdList(int exhibitionVendorId)
        {
            ExhibitionCategoryToExhibitionVendorCollection categoryVendors = new ExhibitionCategoryToExhibitionVendorCollection();
            // Ordered by category id rather than by sort order, since these links belong to
            // different categories.
            categoryVendors.AddRange(DataAccess.Query(
                CategoryVendorColumns + " WHERE exhibition_vendor_id = @exhibitionVendorId ORDER BY exhibition_category_id", new { exhibitionVendorId }, ReadCategoryVendor));
            return categoryVendors;
        }

        /// <summary>
        /// Adds (Id 0) or updates the exhibition vendor, puts it in the categories given (a new category at its end, the others
        /// keep their order) and out of the others, and saves its fixed URL when that has a URL.
        /// </summary>
        public void SaveExhibitionVendorInformation(ExhibitionVendorInformation information, FixedUrl fixedUrl)
        {
            ExhibitionVendor vendor = information.ExhibitionVendor;
            using (TransactionScope scope = new TransactionScope())
            {
                const string Values = "@ExhibitionId, @VendorId, @ArticleId, @Booth, @Description, @LogoName, @Enabled";
                const string Columns = "exhibition_id, vendor_id, article_id, booth, description, logo_name, enabled";
                // The vendor row is saved first so that its Id, new or existing, can key the
                // category links below.
                if (vendor.Id > 0)
                {
                    DataAccess.Execute("UPDATE exhibition_vendor SET (" + Columns + ") = (" + Values + ") WHERE exhibition_vendor_id = @Id", vendor);
                }
                else
                {
                    vendor.Id = (int)DataAccess.ExecuteScalar("INSERT INTO exhibition_vendor (" + Columns + ") VALUES (" + Values + ") RETURNING exhibition_vendor_id", vendor);
                }

                // The categories the vendor should end up in, taken from the links passed in; only
                // their ExhibitionCategoryId is used, so their SortOrder and Id values are
                // ignored.
                int[] categoryIds = information.ExhibitionCategoryToExhibitionVendors.Select(c => c.ExhibitionCategoryId).ToArray();
                // Drops the links to categories that are not in the list. NOT x = ANY over an
                // empty array is true, so an empty list removes every link of the vendor.
                DataAccess.Execute(
                    "DELETE FROM exhibition_category_to_exhibition_vendor WHERE exhibition_vendor_id = @Id AND NOT exhibition_category_id = ANY (@categoryIds)",
                    new { vendor.Id, categoryIds });
                // Adds a link for each listed category the vendor is not yet in, placed after that
                // category's current last entry. A category whose highest sort_order is 4 gives 5,
                // and an empty one gives coalesce(null, 0) + 1 = 1. Existing links hit the
                // conflict on (category, vendor) and are skipped, so they keep their sort order;
                // that conflict target needs a unique constraint on the pair.
                DataAccess.Execute(
                    "INSERT INTO exhibition_category_to_exhibition_vendor (exhibition_category_id, exhibition_vendor_id, sort_order) " +
                    "SELECT c, @Id, (SELECT coalesce(max(sort_order), 0) + 1 FROM exhibition_category_to_exhibition_vendor WHERE exhibition_category_id = c) " +
                    "FROM unnest(@categoryIds) AS c ON CONFLICT (exhibition_category_id, exhibition_vendor_id) DO NOTHING",
                    new { vendor.Id, categoryIds });
                // The fixed URL is saved with the exhibition vendor's id, inside the same
                // transaction as the links.
                SaveContentFixedUrl(fixedUrl, vendor.Id);
                scope.Complete();
            }
        }

        /// <summary>
        /// Deletes the exhibition vendor with its specials and its places in the categories.
        /// </summary>
        public void DeleteExhibitionVendorById(int exhibitionVendorId)
        {
            // A single statement, run without a TransactionScope.
            DataAccess.Execute("DELETE FROM exhibition_vendor WHERE exhibition_vendor_id = @exhibitionVendorId", new { exhibitionVendorId });
        }

        /// <summary>
        /// The special, or null.
        /// </summary>
        public ExhibitionVendorSpecial GetExhibitionVendorSpecialById(int exhibitionVendorSpecialId)
        {
            return DataAccess.QuerySingle(SpecialColumns + " WHERE exhibition_vendor_special_id = @exhibitionVendorSpecialId", new { exhibitionVendorSpecialId }, ReadSpecial);
        }

        /// <summary>
        /// One page (1-based pageIndex) of the exhibition vendor's specials by title, with the count of all in TotalCount.
        /// </summary>
        public ExhibitionVendorSpecialCollection GetExhibitionVendorSpecialsByExhibitionVendorIdPageIndexPageSizeList(int exhibitionVendorId, int pageIndex, int pageSize)
        {
            ExhibitionVendorSpecialCollection specials = new ExhibitionVendorSpecialCollection();
            specials.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar(
                "SELECT count(*) FROM exhibition_vendor_special WHERE exhibition_vendor_id = @exhibitionVendorId", new { exhibitionVendorId }));
            // pageIndex is 1-based, and values below 1 count as the first page. pageIndex 3 with
            // pageSize 20 gives offset 40 and count 20; pageIndex 0 gives offset 0.
            specials.AddRange(DataAccess.Query(
                SpecialColumns + " WHERE exhibition_vendor_id = @exhibitionVendorId ORDER BY title, exhibition_vendor_special_id" + Page,
                new { exhibitionVendorId, offset = Math.Max(pageIndex - 1, 0) * pageSize, count = pageSize },
                ReadSpecial));
            return specials;
        }

        /// <summary>
        /// Adds (Id 0) or updates the special.
        /// </summary>
        public void SaveExhibitionVendorSpecial(ExhibitionVendorSpecial special)
        {
            // Plain Id test without a transaction, since a special has no fixed URL; an insert
            // writes the new key back to special.Id.
            if (special.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE exhibition_vendor_special SET exhibition_vendor_id = @ExhibitionVendorId, title = @Title, description = @Description, image_name = @ImageName, " +
                    "enabled = @Enabled WHERE exhibition_vendor_special_id = @Id",
                    special);
            }
            else
            {
                special.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO exhibition_vendor_special (exhibition_vendor_id, title, description, image_name, enabled) " +
                    "VALUES (@ExhibitionVendorId, @Title, @Description, @ImageName, @Enabled) RETURNING exhibition_vendor_special_id",
                    special);
            }
        }

        /// <summary>
        /// Deletes the one special by id; its exhibition vendor is untouched.
        /// </summary>
        public void DeleteExhibitionVendorSpecialById(int exhibitionVendorSpecialId)
        {
            DataAccess.Execute("DELETE FROM exhibition_vendor_special WHERE exhibition_vendor_special_id = @exhibitionVendorSpecialId", new { exhibitionVendorSpecialId });
        }

        #endregion

        #region Private methods

        private const string Page = " OFFSET @offset LIMIT @count";

        /// <summary>
        /// Turns a 1-based start index into a row offset: 1 gives 0, 11 gives 10, and 0 or less is
        /// clamped to 0.
        /// </summary>
        private static int Offset(int startIndex)
        {
            return Math.Max(startIndex - 1, 0);
        }

        /// <summary>
        /// Number of rows from startIndex to endIndex inclusive: 11 to 20 gives 10, and an end
        /// before the start gives 0, which makes LIMIT return no rows.
        /// </summary>
        private static int Count(int startIndex, int endIndex)
        {
            return Math.Max(endIndex - startIndex + 1, 0);
        }

        /// <summary>
        /// Saves the fixed URL of the content (its ContentType set by the caller) when it has a URL.
        /// </summary>
        private static void SaveContentFixedUrl(FixedUrl fixedUrl, int contentId)
        {
            // A null fixed URL, or one with an empty Url, is skipped, so any existing URL of the
            // content is left as it is.
            if (fixedUrl != null && !string.IsNullOrEmpty(fixedUrl.Url))
            {
                // The content id is set here, after the caller's insert has written back the
                // generated key, which is why every save calls this last.
                fixedUrl.ContentId = contentId;
                // FixedUrlService is created per call through ServiceFactory and called while the
                // caller's TransactionScope is still open.
                ServiceFactory.CreateService<FixedUrlService>().SaveFixedUrl(fixedUrl);
            }
        }

        /// <summary>
        /// Row mapper for ExhibitionColumns; both dates and article_id are read as non-nullable.
        /// </summary>
        private static Exhibition ReadExhibition(IDataRecord record)
        {
            return new Exhibition
            {
                Id = record.Get<int>("exhibition_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("exhibition_name"),
                Title = record.Get<string>("title"),
                Description = record.Get<string>("description"),
                StartDate = record.Get<DateTime>("start_date"),
                EndDate = record.Get<DateTime>("end_date"),
                LogoName = record.Get<string>("logo_name"),
                ArticleId = record.Get<int>("article_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// Row mapper for CategoryColumns, used by the single lookup and the paged list.
        /// </summary>
        private static ExhibitionCategory ReadCategory(IDataRecord record)
        {
            return new ExhibitionCategory
            {
                Id = record.Get<int>("exhibition_category_id"),
                ExhibitionId = record.Get<int>("exhibition_id"),
                Name = record.Get<string>("category_name"),
                Description = record.Get<string>("description"),
                Enabled = record.Get<bool>("enabled"),
                SortOrder = record.Get<int>("sort_order"),
                ImageName = record.Get<string>("image_name")
            };
        }

        /// <summary>
        /// Row mapper for VendorColumns; vendor_id and article_id are read as non-nullable.
        /// </summary>
        private static ExhibitionVendor ReadVendor(IDataRecord record)
        {
            return new ExhibitionVendor
            {
                Id = record.Get<int>("exhibition_vendor_id"),
                ExhibitionId = record.Get<int>("exhibition_id"),
                VendorId = record.Get<int>("vendor_id"),
                ArticleId = record.Get<int>("article_id"),
                Booth = record.Get<string>("booth"),
                Description = record.Get<string>("description"),
                LogoName = record.Get<string>("logo_name"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// Row mapper for CategoryVendorColumns, used by both link lists and the single-link
        /// lookup.
        /// </summary>
        private static ExhibitionCategoryToExhibitionVendor ReadCategoryVendor(IDataRecord record)
        {
            return new ExhibitionCategoryToExhibitionVendor
            {
                Id = record.Get<int>("exhibition_category_to_exhibition_vendor_id"),
                ExhibitionCategoryId = record.Get<int>("exhibition_category_id"),
                ExhibitionVendorId = record.Get<int>("exhibition_vendor_id"),
                SortOrder = record.Get<int>("sort_order")
            };
        }

        /// <summary>
        /// Row mapper for SpecialColumns, used by the single lookup and the paged list.
        /// </summary>
        private static ExhibitionVendorSpecial ReadSpecial(IDataRecord record)
        {
            return new ExhibitionVendorSpecial
            {
                Id = record.Get<int>("exhibition_vendor_special_id"),
                ExhibitionVendorId = record.Get<int>("exhibition_vendor_id"),
                Title = record.Get<string>("title"),
                Description = record.Get<string>("description"),
                ImageName = record.Get<string>("image_name"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion
    }
}
