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
    }
}
