namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// The name that a settings list shows for a value that an article list setting keeps.
    /// </summary>
    public delegate string ArticleListSettingName(string value);
}
