using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A vendor of a product (table product_vendor).
    /// </summary>
    [Serializable]
    public class ProductVendor
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int VendorId { get; set; }

        public bool Enabled { get; set; }
    }
}
