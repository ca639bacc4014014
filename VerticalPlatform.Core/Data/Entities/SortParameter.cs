namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What an article list sorts its articles by. ArticleDate is the date published, latest first; Article keeps the order of the
    /// manual listing; CategoryRelevancy sorts by the distance of the articles' categories.
    /// </summary>
    public enum SortParameter
    {
        Featured = 1,
        ArticleDate = 2,
        Title = 3,
        ShortTitle = 4,
        ArticleType = 5,
        AuthorName = 6,
        CategoryRelevancy = 7,
        Article = 8
    }
}
