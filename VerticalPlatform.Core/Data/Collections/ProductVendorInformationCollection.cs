using System;
using System.Linq;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductVendorInformation entities.
    /// </summary>
    [Serializable]
    public class ProductVendorInformationCollection : EntityCollection<ProductVendorInformation>
    {
        /// <summary>
        /// The vendor that is the product's manufacturer, or null.
        /// </summary>
        public Vendor GetManufacturer()
        {
            ProductVendorInformation manufacturer = this.FirstOrDefault(v => v.ProductVendor.IsManufacturer);
            return manufacturer == null ? null : manufacturer.Vendor;
        }
    }
}
