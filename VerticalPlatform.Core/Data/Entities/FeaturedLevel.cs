namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The featured levels that an article list filter accepts: All, every level, is kept by its name; else the list keeps the featured
    /// identifier of the chosen levels (ArticleService.GetFeaturedIdentifier).
    /// </summary>
    public enum FeaturedLevel
    {
        All = 15
    }
}
