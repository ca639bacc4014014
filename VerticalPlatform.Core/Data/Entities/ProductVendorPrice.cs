using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A price of a product's vendor (table product_vendor_price), in the locations of its content locations.
    /// </summary>
    [Serializable]
    public class ProductVendorPrice
    {
        public int Id { get; set; }

        public int ProductVendorId { get; set; }

        public decimal Price { get; set; }

        public int CurrencyId { get; set; }

        public bool Enabled { get; set; }
    }
}
