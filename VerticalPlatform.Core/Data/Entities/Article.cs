namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An article of a site (table article).
    /// </summary>
    public class Article
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int ArticleTypeId { get; set; }

        public string Title { get; set; }

        public bool IsArticleTemplate { get; set; }

        public bool Enabled { get; set; }
    }
}
