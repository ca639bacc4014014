namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The levels of a featured identifier (ArticleService.GetFeaturedIdentifier): the bits of the home page, the category page
    /// and the detail page levels.
    /// </summary>
    public enum FeaturedLevelIdentifier
    {
        Details = 1,
        Category = 2,
        Home = 4
    }
}
