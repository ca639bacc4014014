namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of multimedia galleries of an article.
    /// </summary>
    public enum ArticleMultimediaGalleryType
    {
        Flash = 1,
        HTML5 = 2
    }
}
