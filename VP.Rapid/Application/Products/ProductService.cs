/*
 * Reads staged product rows into Product objects through RapidRepository. Read builds one Product
 * per row from the Select text and expands the array columns into categories, compression groups
 * and exceptions. The Query override runs the base query and then attaches each product's prices
 * from a second table. RetrieveById and GetProductByTaskSourceRowId both go through the
 * single-argument Retrieve and keep its first result.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VerticalPlatform.Core.Data;
using VP.Rapid.Domain.Common;
using VP.Rapid.Domain.Products;

namespace VP.Rapid.Application.Products
{
    /// <summary>
    /// Reads the staged products (table rapid_product, with their prices in rapid_product_price), each with its categories,
    /// compression groups, URL and the exceptions that keep it from being saved.
    /// </summary>
    public class ProductService : RapidRepository<Product>, IProductService
    {
        protected override string Select
        {
            get
            {
                return "SELECT rapid_product_id, rapid_task_id, source_row_id, row_status, item_type, product_id, product_name, catalog_number, vendor_id, " +
                    "parent_product_id, parent_row_id, parent_product_name, enabled, category_ids, compression_group_ids, url_name, url, exceptions FROM rapid_product";
            }
        }

        /// <summary>
        /// SourceRowId and ProductName have entries here, unlike in ModelService's map.
        /// </summary>
        protected override IDictionary<string, string> Columns { get; } = new Dictionary<string, string>
        {
            { "Id", "rapid_product_id" },
            { "TaskId", "rapid_task_id" },
            { "SourceRowId", "source_row_id" },
            { "RowStatus", "row_status" },
            { "ProductName", "product_name" }
        };

        /// <summary>
        /// The staged product, or null.
        /// </summary>
        public Product RetrieveById(int id)
        {
            // FirstOrDefault yields null when no row has the id.
            return this.Retrieve(p => p.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// The staged product of the task's sheet row, or null.
        /// </summary>
        public Product GetProductByTaskSourceRowId(int taskId, int sourceRowId)
        {
            // Null when the task has no staged product for that sheet row; if several rows match,
            // the first one returned is kept.
            return this.Retrieve(p => p.TaskId == taskId && p.SourceRowId == sourceRowId).FirstOrDefault();
        }

        protected override IEnumerable<Product> Query(string sql)
        {
            // The list is built first so that the very objects that receive prices are the ones
            // returned.
            List<Product> products = base.Query(sql).ToList();
            foreach (Product product in products)
            {
                // This runs one extra query per product, so a list of 20 products costs 21
                // queries. Ordering by rapid_product_price_id returns each product's prices in
                // ascending id order.
                product.Prices.AddRange(DataAccess.Query(
                    "SELECT currency_id, price FROM rapid_product_price WHERE rapid_product_id = @id ORDER BY rapid_product_price_id",
                    new { id = product.Id },
                    r => new Price { CurrencyId = r.Get<int>("currency_id"), ProductPrice = r.Get<decimal>("price") }));
            }

            return products;
        }

        protected override Product Read(IDataRecord record)
        {
            Product product = new Product
            {
                Id = record.Get<int>("rapid_product_id"),
                TaskId = record.Get<int>("rapid_task_id"),
                SourceRowId = record.Get<int>("source_row_id"),
                RowStatus = record.Get<int>("row_status"),
                ItemType = record.Get<string>("item_type"),
                ProductId = record.Get<int?>("product_id"),
                ProductName = record.Get<string>("product_name"),
                CatalogNumber = record.Get<string>("catalog_number"),
                VendorId = record.Get<int>("vendor_id"),
                ParentProductId = record.Get<int?>("parent_product_id"),
                ParentRowId = record.Get<int?>("parent_row_id"),
                ParentProductName = record.Get<string>("parent_product_name"),
                Enabled = record.Get<bool>("enabled")
            };
            // category_ids and compression_group_ids are array columns, and each element becomes
            // one child object. For example, {4,9} gives two ProductCategory entries, with
            // CategoryId 4 and 9.
            product.Categories.AddRange(record.Get<int[]>("category_ids").Select(id => new ProductCategory { CategoryId = id }));
            product.CompressionGroups.AddRange(record.Get<int[]>("compression_group_ids").Select(id => new ProductCompressionGroup { CompressionGroupId = id }));
            // A ProductUrl is added only when url has text, so a row with a null or empty url
            // yields an empty ProductUrls, whatever url_name holds.
            if (!string.IsNullOrEmpty(record.Get<string>("url")))
            {
                product.ProductUrls.Add(new ProductUrl { Url = new Url { UrlName = record.Get<string>("url_name"), ProductUrl = record.Get<string>("url") } });
            }

            // Each string of the exceptions array becomes one ExecutionException, in array order.
            product.ExecutionException.AddRange(record.Get<string[]>("exceptions").Select(e => new ExecutionException { Exception = e }));
            return product;
        }
    }
}
