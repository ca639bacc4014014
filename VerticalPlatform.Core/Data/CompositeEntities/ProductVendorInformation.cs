using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A product's vendor link with the vendor and the vendor's prices.
    /// </summary>
    [Serializable]
    public class ProductVendorInformation
    {
        public ProductVendor ProductVendor { get; set; }

        public Vendor Vendor { get; set; }

        public ProductVendorPriceInformationCollection PriceInformations { get; set; } = new ProductVendorPriceInformationCollection();
    }
}
