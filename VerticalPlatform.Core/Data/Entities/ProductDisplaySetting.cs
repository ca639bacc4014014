namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Items that a product list shows: an article's product list (FreeTextField to ProductRevision), the product list, article related
    /// products and lead form modules (kept by ProductSettingsHelper).
    /// </summary>
    public enum ProductDisplaySetting
    {
        FreeTextField = 1,
        Part = 2,
        PartDescription = 3,
        PartImage = 4,
        UserDefinedProperty = 5,
        ProductRevision = 6,
        ImageSetting = 7,
        EventReservation = 8,
        EventWaitingListing = 9,
        CompareButton = 10,
        ProductSummary = 11,
        ProductDetails = 12,
        ProductTitle = 13,
        ProductDescription = 14,

        // The items of the product list module (ProductListSettings).
        Image = 15,
        SKUNumber = 16,
        Description = 17,
        Specification = 18,
        Title = 19,
        PricingAndAvailability = 20
    }
}
