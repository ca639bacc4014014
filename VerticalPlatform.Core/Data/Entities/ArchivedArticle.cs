using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An article moved to the archive (table archived_article); IsRestore marks it to be restored.
    /// </summary>
    [Serializable]
    public class ArchivedArticle
    {
        public int Id { get; set; }

        public int ArticleId { get; set; }

        public int SiteId { get; set; }

        public int TypeId { get; set; }

        public string Title { get; set; }

        public string AuthorName { get; set; }

        public bool IsRestore { get; set; }

        public DateTime DatePublished { get; set; }

        public DateTime Archived { get; set; }

        /// <summary>
        /// The article type: TypeId under the name that the vendor profile reads.
        /// </summary>
        public int ArticleTypeId
        {
            get { return this.TypeId; }
            set { this.TypeId = value; }
        }
    }
}
