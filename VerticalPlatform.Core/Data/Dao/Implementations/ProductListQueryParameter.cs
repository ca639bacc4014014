using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Dao.Implementations
{
    /// <summary>
    /// A page of the product list: the site, the filters that are set (null: none), sort, and the 1-based rows StartIndex to EndIndex.
    /// </summary>
    public class ProductListQueryParameter
    {
        public int SiteId { get; set; }

        public int? CategoryId { get; set; }

        public int? ProductId { get; set; }

        public int? VendorId { get; set; }

        public string ProductName { get; set; }

        public string CatalogNumber { get; set; }

        public string SortColumn { get; set; }

        public string SortOrder { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        /// <summary>
        /// The products' own filters of the content pickers (AjaxService): enabled or not, the status, and leaving out the parent
        /// products (that have products related as SKUs) or the products related to a parent.
        /// </summary>
        public bool? Enabled { get; set; }

        public Status? Status { get; set; }

        public bool ExcludeParentProducts { get; set; }

        public bool ExcludeParentChildProducts { get; set; }
    }
}
