namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An article of a site (table article).
    /// </summary>
    public class Article : EntityBase
    {
        public int ArticleTypeId { get; set; }

        /// <summary>
        /// Gets or sets the article type id under the name that the category pages use.
        /// </summary>
        public int TypeId
        {
            get { return this.ArticleTypeId; }
            set { this.ArticleTypeId = value; }
        }

        public string Title { get; set; }

        public bool IsArticleTemplate { get; set; }

        public bool Enabled { get; set; }
    }
}
