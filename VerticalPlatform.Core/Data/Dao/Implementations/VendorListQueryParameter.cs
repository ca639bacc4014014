using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Dao.Implementations
{
    /// <summary>
    /// What the vendor list asks for: a site's vendors by id or name, kind and assigned admin users (comma separated ids), one page
    /// (rows StartIndex to EndIndex, from 1) in an order.
    /// </summary>
    public class VendorListQueryParameter
    {
        public int SiteId { get; set; }

        public int VendorId { get; set; }

        public string VendorName { get; set; }

        public VendorType VendorType { get; set; }

        public string AdminUserIds { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        public string SortColumn { get; set; }

        public string SortOrder { get; set; }

        public bool RetrieveLiveProductTotal { get; set; }

        /// <summary>
        /// Enabled vendors or not (null: either), as the content pickers (AjaxService) ask.
        /// </summary>
        public bool? Enabled { get; set; }
    }
}
