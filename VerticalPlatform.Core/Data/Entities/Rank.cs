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
        Good = 4,
        High = 5,
        FirstParty = 6,
        SecondParty = 7,

        // The ranks that a product list module filters by (ProductListSettings): the first two under the site's names for them
        // (ParameterType.ProductListRankAreaRareFind, ProductListRankPriceOff).
        AreaRareFind = 8,
        PriceOff = 9,
        Popular = 10
    }
}
