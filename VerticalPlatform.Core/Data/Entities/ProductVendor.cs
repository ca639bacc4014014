using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A vendor of a product (table product_vendor): its manufacturer, or a seller.
    /// </summary>
    [Serializable]
    public class ProductVendor
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int VendorId { get; set; }

        public bool IsManufacturer { get; set; }

        public bool IsSeller { get; set; }

        public bool ShowGetQuote { get; set; }

        public bool LeadEnabled { get; set; }

        public bool Enabled { get; set; }
    }
}
