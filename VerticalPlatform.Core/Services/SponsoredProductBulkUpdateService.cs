using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// A vendor's sponsored products files (table sponsored_product, a row of the file each): their rows are checked against the
    /// vendor's products, then applied to them (their rank and search rank) or thrown away. A row names its product by id or by
    /// the vendor's catalog number (ProductId 0: none, kept as null); ProcessStatus keeps what became of it.
    /// </summary>
    public class SponsoredProductBulkUpdateService
    {
        /// <summary>
        /// The product that a row names: its product id, else the vendor's product of its catalog number (null: none of the vendor's).
        /// </summary>
        private const string RowProduct =
            "(SELECT p.product_id FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id WHERE pv.vendor_id = sp.vendor_id " +
            "AND (p.product_id = sp.product_id OR (sp.product_id IS NULL AND p.catalog_number = sp.catalog_number)) ORDER BY p.product_id LIMIT 1)";

        private const string Updated = "Updated";

        /// <summary>
        /// Keeps the rows of a file.
        /// </summary>
        public void SponsoredProductBulkUpdateInsert(List<SponsoredProduct> sponsoredProducts)
        {
            foreach (SponsoredProduct product in sponsoredProducts)
            {
                product.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO sponsored_product (vendor_id, source_file_name, product_id, catalog_number, featured_status, search_rank, start_date, end_date) " +
                    "VALUES (@VendorId, @SourceFileName, nullif(@ProductId, 0), @CatalogNumber, @FeaturedStatus, @SearchRank, @StartDate, @EndDate) RETURNING sponsored_product_id",
                    new { product.VendorId, product.SourceFileName, product.ProductId, product.CatalogNumber, product.FeaturedStatus, product.SearchRank, product.StartDate, product.EndDate });
            }
        }

        /// <summary>
        /// The counts of a file's rows: its products that the vendor has, disabled or featured among them, the rows that name a product
        /// of an earlier row (internal duplicates) and those whose product another applied file sponsors in the same days (external).
        /// </summary>
        public SponsoredBulkUpdateSummary GetSponsoredBulkUpdateSummaryInfo(string fileName, int vendorId)
        {
            return DataAccess.QuerySingle(
                "WITH r AS (SELECT sp.*, " + RowProduct + " AS found_id FROM sponsored_product sp WHERE sp.source_file_name = @fileName AND sp.vendor_id = @vendorId) " +
                "SELECT (SELECT count(DISTINCT found_id) FROM r) AS found, " +
                "(SELECT count(DISTINCT p.product_id) FROM r JOIN product p ON p.product_id = r.found_id WHERE NOT p.enabled) AS disabled, " +
                "(SELECT count(DISTINCT p.product_id) FROM r JOIN product p ON p.product_id = r.found_id WHERE p.rank <> 0) AS featured, " +
                "(SELECT count(found_id) - count(DISTINCT found_id) FROM r) AS internal, " +
                "(SELECT count(*) FROM r WHERE " + OtherFileSponsors("r.found_id", "r") + ") AS external",
                new { fileName, vendorId },
                r => new SponsoredBulkUpdateSummary
                {
                    ProductsFound = (int)r.Get<long>("found"),
                    DisabledProducts = (int)r.Get<long>("disabled"),
                    CurrentlyFeatured = (int)r.Get<long>("featured"),
                    InternalDuplicates = (int)r.Get<long>("internal"),
                    ExternalDuplicates = (int)r.Get<long>("external")
                });
        }

        /// <summary>
        /// Marks the rows whose product another applied file of the vendor sponsors in days that overlap theirs.
        /// </summary>
        public void PopulateExternalDuplicates(string fileName)
        {
            DataAccess.Execute(
                "UPDATE sponsored_product sp SET process_status = 'External duplicate: sponsored by another file in the same days' " +
                "WHERE sp.source_file_name = @fileName AND sp.process_status IS NULL AND " + OtherFileSponsors(RowProduct, "sp"),
                new { fileName });
        }

        /// <summary>
        /// Marks the rows that are not applied: no product of the vendor, a disabled product, or the product of an earlier row.
        /// </summary>
        public void PopulateIgnoredProducts(string fileName)
        {
            DataAccess.Execute(
                "WITH r AS (SELECT sp.sponsored_product_id, " + RowProduct + " AS found_id FROM sponsored_product sp WHERE sp.source_file_name = @fileName) " +
                "UPDATE sponsored_product sp SET process_status = CASE WHEN r.found_id IS NULL THEN 'Ignored: no such product of the vendor' " +
                "WHEN NOT p.enabled THEN 'Ignored: the product is disabled' ELSE 'Ignored: the product of an earlier row' END " +
                "FROM r LEFT JOIN product p ON p.product_id = r.found_id WHERE sp.sponsored_product_id = r.sponsored_product_id AND sp.process_status IS NULL " +
                "AND (r.found_id IS NULL OR NOT p.enabled OR EXISTS (SELECT 1 FROM r e WHERE e.found_id = r.found_id AND e.sponsored_product_id < r.sponsored_product_id))",
                new { fileName });
        }

        /// <summary>
        /// Gives the rows that name their product by one of its id and catalog number the other.
        /// </summary>
        public void UpdateEmptyCatalogNumbers(string fileName)
        {
            DataAccess.Execute(
                "UPDATE sponsored_product sp SET product_id = " + RowProduct + " WHERE sp.source_file_name = @fileName AND sp.product_id IS NULL; " +
                "UPDATE sponsored_product sp SET catalog_number = p.catalog_number FROM product p WHERE sp.source_file_name = @fileName " +
                "AND p.product_id = sp.product_id AND coalesce(sp.catalog_number, '') = ''",
                new { fileName });
        }

        /// <summary>
        /// Gives the products of the file's rows that are not marked their rank and search rank; the vendor's other products keep theirs.
        /// </summary>
        public void AdditiveDataUpdate(string fileName)
        {
            DataAccess.Execute(
                "UPDATE product p SET rank = sp.featured_status, search_rank = sp.search_rank, modified = now() AT TIME ZONE 'utc' FROM sponsored_product sp " +
                "WHERE sp.source_file_name = @fileName AND sp.process_status IS NULL AND p.product_id = sp.product_id; " +
                "UPDATE sponsored_product SET process_status = @updated WHERE source_file_name = @fileName AND process_status IS NULL",
                new { fileName, updated = Updated });
        }

        /// <summary>
        /// As AdditiveDataUpdate; then the vendor's products that the file does not sponsor go back to their default rank and search rank.
        /// </summary>
        public void CompleteDataUpdate(string fileName, int vendorId)
        {
            this.AdditiveDataUpdate(fileName);
            DataAccess.Execute(
                "UPDATE product p SET rank = p.default_rank, search_rank = p.default_search_rank, modified = now() AT TIME ZONE 'utc' " +
                "WHERE p.product_id IN (SELECT product_id FROM product_vendor WHERE vendor_id = @vendorId) AND (p.rank <> p.default_rank OR p.search_rank <> p.default_search_rank) " +
                "AND p.product_id NOT IN (SELECT product_id FROM sponsored_product WHERE source_file_name = @fileName AND process_status = @updated AND product_id IS NOT NULL)",
                new { fileName, vendorId, updated = Updated });
        }

        /// <summary>
        /// The rows of a file, in its order.
        /// </summary>
        public SponsoredProductCollection GetSponsoredProductListForFile(string fileName)
        {
            SponsoredProductCollection products = new SponsoredProductCollection();
            products.AddRange(DataAccess.Query(
                "SELECT sponsored_product_id, vendor_id, source_file_name, coalesce(product_id, 0) AS product_id, catalog_number, featured_status, search_rank, start_date, end_date, process_status " +
                "FROM sponsored_product WHERE source_file_name = @fileName ORDER BY sponsored_product_id",
                new { fileName },
                ReadSponsoredProduct));
            return products;
        }

        /// <summary>
        /// Writes the rows with what became of them into a workbook of the format; returns its path.
        /// </summary>
        public string CreateProductExcel(SponsoredProductCollection sponsoredProducts, ExcelFormat excelFormat, string fileName)
        {
            return ProductService.WriteExcel(
                new ExcelDownloadInformation { ExcelFormat = excelFormat, ContentId = sponsoredProducts.Select(p => p.VendorId).FirstOrDefault() },
                fileName,
                new List<string> { "Product Id", "Catalog Number", "Featured Status", "Search Rank", "Start Date", "End Date", "Status" },
                sponsoredProducts.Select(p => new object[]
                {
                    p.ProductId, p.CatalogNumber, p.FeaturedStatus, p.SearchRank, p.StartDate.ToString("d", CultureInfo.InvariantCulture),
                    p.EndDate.ToString("d", CultureInfo.InvariantCulture), p.ProcessStatus
                }));
        }

        /// <summary>
        /// Throws away the rows of a file.
        /// </summary>
        public void RemoveRecordsSpecificToFileName(string fileName)
        {
            DataAccess.Execute("DELETE FROM sponsored_product WHERE source_file_name = @fileName", new { fileName });
        }

        /// <summary>
        /// The count of the vendor's products of that catalog number.
        /// </summary>
        public int CheckCatalogNumberWithVendor(int vendorId, string catalogNumber)
        {
            return Convert.ToInt32(DataAccess.ExecuteScalar(
                "SELECT count(*) FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id WHERE pv.vendor_id = @vendorId AND p.catalog_number = @catalogNumber",
                new { vendorId, catalogNumber }), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The condition that another file's applied row of the vendor sponsors the product in days that overlap those of the row.
        /// </summary>
        private static string OtherFileSponsors(string productId, string row)
        {
            return "EXISTS (SELECT 1 FROM sponsored_product o WHERE o.vendor_id = " + row + ".vendor_id AND o.source_file_name <> " + row + ".source_file_name " +
                "AND o.process_status = '" + Updated + "' AND o.product_id = " + productId + " AND o.start_date <= " + row + ".end_date AND o.end_date >= " + row + ".start_date)";
        }

        private static SponsoredProduct ReadSponsoredProduct(IDataRecord record)
        {
            return new SponsoredProduct
            {
                Id = record.Get<int>("sponsored_product_id"),
                VendorId = record.Get<int>("vendor_id"),
                SourceFileName = record.Get<string>("source_file_name"),
                ProductId = record.Get<int>("product_id"),
                CatalogNumber = record.Get<string>("catalog_number"),
                FeaturedStatus = record.Get<int>("featured_status"),
                SearchRank = record.Get<double>("search_rank"),
                StartDate = record.Get<DateTime>("start_date"),
                EndDate = record.Get<DateTime>("end_date"),
                ProcessStatus = record.Get<string>("process_status")
            };
        }
    }
}
