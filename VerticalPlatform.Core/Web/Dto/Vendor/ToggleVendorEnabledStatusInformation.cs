namespace VerticalPlatform.Core.Web.Dto.Vendor
{
    /// <summary>
    /// Asks the background program to enable or disable a vendor's products with the vendor (a vendor with many products).
    /// </summary>
    public class ToggleVendorEnabledStatusInformation
    {
        public int VendorId { get; set; }

        public bool EnableVendor { get; set; }
    }
}
