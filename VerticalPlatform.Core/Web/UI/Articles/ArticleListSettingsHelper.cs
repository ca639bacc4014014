using System.Collections.Specialized;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// The settings of the article lists that articles and modules show.
    /// </summary>
    public static class ArticleListSettingsHelper
    {
        /// <summary>
        /// The items that an article list can show (key) with their names (value), in the order offered.
        /// </summary>
        public static NameValueCollection GetArticleListDisplayItems()
        {
            return new NameValueCollection
            {
                { "Title", "Title" },
                { "ShortTitle", "Short Title" },
                { "Synopsis", "Synopsis" },
                { "Thumbnail", "Thumbnail Image" },
                { "DatePublished", "Date Published" },
                { "Author", "Author" },
                { "ArticleType", "Article Type" }
            };
        }
    }
}
