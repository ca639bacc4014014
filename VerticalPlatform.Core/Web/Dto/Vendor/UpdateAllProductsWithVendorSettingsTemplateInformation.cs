namespace VerticalPlatform.Core.Web.Dto.Vendor
{
    /// <summary>
    /// Asks the background program to give a vendor's products the settings of one of its settings templates.
    /// </summary>
    public class UpdateAllProductsWithVendorSettingsTemplateInformation
    {
        public int VendorSettingsTemplateId { get; set; }
    }
}
