namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The tabs that a vendor's public profile shows (the vendor parameter VendorProfileDisplayTabs: their values, comma separated).
    /// </summary>
    public enum VendorProfileDisplaySettings
    {
        Summary = 1,
        Products = 2,
        Articles = 3,
        Categories = 4,
        TopTenContent = 5,
        Contacts = 6
    }
}
