namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product's rank in search (product.rank): each step adds half the natural score (the search simulator's rank weight).
    /// </summary>
    public enum Rank
    {
        Standard = 0,
        Featured = 1,
        Premier = 2,

        // The ranks of vendors beside those of products: a new vendor's (VendorControl) and Add Vendor's default.
        Ranked = 3,
        Good = 4
    }
}
