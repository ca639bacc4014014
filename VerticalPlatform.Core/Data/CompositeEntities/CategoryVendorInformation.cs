using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A category's vendor association with the vendor.
    /// </summary>
    public class CategoryVendorInformation
    {
        public CategoryVendor CategoryVendor { get; set; }

        public Vendor Vendor { get; set; }

        public Category Category { get; set; }
    }
}
