using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The products that the archive task moved out of the product table.
    /// </summary>
    public class ArchivedProductService
    {
        /// <summary>
        /// The archived product of that product id, or null.
        /// </summary>
        public ArchivedProduct GetArchivedProductByProductId(int productId)
        {
            return DataAccess.QuerySingle(
                "SELECT archived_product_id, product_id, site_id, product_name FROM archived_product WHERE product_id = @productId",
                new { productId },
                r => new ArchivedProduct
                {
                    Id = r.Get<int>("archived_product_id"),
                    ProductId = r.Get<int>("product_id"),
                    SiteId = r.Get<int>("site_id"),
                    ProductName = r.Get<string>("product_name")
                });
        }
    }
}
