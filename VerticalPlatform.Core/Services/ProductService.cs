using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Products and their categories.
    /// </summary>
    public class ProductService
    {
        private const string ProductColumns = "SELECT p.product_id, p.site_id, p.product_name, p.enabled FROM product p";

        /// <summary>
        /// The product, or null.
        /// </summary>
        public Product GetProduct(int productId)
        {
            return DataAccess.QuerySingle(ProductColumns + " WHERE p.product_id = @productId", new { productId }, ReadProduct);
        }

        /// <summary>
        /// The products of the category, by name.
        /// </summary>
        public ProductCollection GetProductsByCategoryId(int categoryId)
        {
            ProductCollection products = new ProductCollection();
            products.AddRange(DataAccess.Query(
                ProductColumns + " JOIN product_to_category pc ON pc.product_id = p.product_id WHERE pc.category_id = @categoryId ORDER BY p.product_name",
                new { categoryId },
                ReadProduct));
            return products;
        }

        /// <summary>
        /// The product when it is in the category, else null.
        /// </summary>
        public Product GetProductByCategoryId(int categoryId, int productId)
        {
            return DataAccess.QuerySingle(
                ProductColumns + " JOIN product_to_category pc ON pc.product_id = p.product_id WHERE pc.category_id = @categoryId AND p.product_id = @productId",
                new { categoryId, productId },
                ReadProduct);
        }

        private static Product ReadProduct(IDataRecord record)
        {
            return new Product
            {
                Id = record.Get<int>("product_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("product_name"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
