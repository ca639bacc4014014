using System;
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The products that the product archive task moved out of the product table, and their marks to be restored.
    /// </summary>
    public class ArchivedProductService
    {
        /// <summary>
        /// ReadArchivedProduct reads each of these columns by name, so the list and the reader must
        /// change together.
        /// </summary>
        private const string ArchivedColumns = "SELECT archived_product_id, product_id, site_id, product_name, catalog_number, vendor_id, vendor_name, quantity, " +
            "archived, is_restore, restore_hidden";

        /// <summary>
        /// Rows startIndex to endIndex (from 1) of the site's archived products of the vendor (-1: any), of the product id (-1: any), in the
        /// category (0: any), whose catalog number and name contain the texts given (empty matches all), by product id, with the count of all.
        /// </summary>
        public ArchivedProductCollection GetArchivedProducts(int vendorId, string catalogNumber, string productName, int productId, int categoryId,
            int startIndex, int endIndex, int siteId)
        {
            // TotalCount stays 0 when no row comes back, including a range past the last row.
            ArchivedProductCollection products = new ArchivedProductCollection { TotalCount = 0 };
            // An empty text gives the pattern '%%', which matches everything. A null catalog
            // number is read as '', so it matches only when the catalog number filter is empty.
            // category_ids is an array, and ANY tests whether the category is in it. With
            // startIndex 21 and endIndex 40, skip is 20 and take is 20. An endIndex below
            // startIndex gives take 0, which returns no rows.
            products.AddRange(DataAccess.Query(
                ArchivedColumns + ", count(*) OVER () AS total_count FROM archived_product WHERE site_id = @siteId AND (@vendorId < 0 OR vendor_id = @vendorId) " +
                "AND (@productId < 0 OR product_id = @productId) AND (@categoryId = 0 OR @categoryId = ANY (category_ids)) " +
                "AND coalesce(catalog_number, '') ILIKE '%' || @catalogNumber || '%' AND product_name ILIKE '%' || @productName || '%' " +
                "ORDER BY product_id OFFSET @skip LIMIT @take",
                new
                {
                    siteId,
                    vendorId,
                    productId,
                    categoryId,
                    catalogNumber = catalogNumber ?? string.Empty,
                    productName = productName ?? string.Empty,
                    skip = Math.Max(startIndex - 1, 0),
                    take = Math.Max(endIndex - startIndex + 1, 0)
                },
                r =>
                {
                    // The window count is the same on every row, so the last row read leaves the
                    // right total.
                    products.TotalCount = (int)r.Get<long>("total_count");
                    return ReadArchivedProduct(r);
                }));
            return products;
        }

        /// <summary>
        /// The archived product, or null.
        /// </summary>
        public ArchivedProduct GetArchivedProduct(int archivedProductId)
        {
            return DataAccess.QuerySingle(ArchivedColumns + " FROM archived_product WHERE archived_product_id = @archivedProductId", new { archivedProductId }, ReadArchivedProduct);
        }

        /// <summary>
        /// The archived product of that product id, or null.
        /// </summary>
        public ArchivedProduct GetArchivedProductByProductId(int productId)
        {
            return DataAccess.QuerySingle(ArchivedColumns + " FROM archived_product WHERE product_id = @productId", new { productId }, ReadArchivedProduct);
        }

        /// <summary>
        /// Keeps whether the archived product is to be restored, and whether hidden.
        /// </summary>
        public void SaveArchivedProduct(ArchivedProduct product)
        {
            // The parameter names come from the anonymous object's property names, so @IsRestore,
            // @RestoreHidden and @Id must stay spelled as those properties.
            DataAccess.Execute(
                "UPDATE archived_product SET is_restore = @IsRestore, restore_hidden = @RestoreHidden WHERE archived_product_id = @Id",
                new { product.IsRestore, product.RestoreHidden, product.Id });
        }

        private static ArchivedProduct ReadArchivedProduct(IDataRecord record)
        {
            return new ArchivedProduct
            {
                Id = record.Get<int>("archived_product_id"),
                ProductId = record.Get<int>("product_id"),
                SiteId = record.Get<int>("site_id"),
                ProductName = record.Get<string>("product_name"),
                CatalogNumber = record.Get<string>("catalog_number"),
                VendorId = record.Get<int>("vendor_id"),
                VendorName = record.Get<string>("vendor_name"),
                Quantity = record.Get<string>("quantity"),
                Archived = record.Get<DateTime>("archived"),
                IsRestore = record.Get<bool>("is_restore"),
                RestoreHidden = record.Get<bool>("restore_hidden")
            };
        }
    }
}
