namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Which products a count or a download takes: Enabled (the live ones), Disabled or All.
    /// </summary>
    public enum ProductStatus
    {
        Enabled = 1,
        Disabled = 2,
        All = 3,
        Live = Enabled,
        LiveProducts = Enabled,

        // A vendor's product summary (ProductSummaryControl, whose own values are 5 all and 6 live): the products of a rank,
        // Minimized below Standard, FeaturedPlus Premier (Rank).
        Minimized = 7,
        Standard = 8,
        Featured = 9,
        FeaturedPlus = 10
    }
}
