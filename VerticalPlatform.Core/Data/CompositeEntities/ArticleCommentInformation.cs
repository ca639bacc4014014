using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An article comment with its article.
    /// </summary>
    public class ArticleCommentInformation
    {
        public ArticleComment Comment { get; set; }

        public Article Article { get; set; }
    }
}
