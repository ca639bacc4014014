namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What an article list filters its articles by from the page it is on (setting ArticleListAutoFilter: the chosen values, comma separated).
    /// </summary>
    public enum ArticleAutoFilter
    {
        Category = 1,
        Vendor = 2,
        Product = 3,
        Article = 4,
        SearchOption = 5
    }
}
