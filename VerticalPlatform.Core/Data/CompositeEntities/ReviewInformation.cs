using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A review as the review dashboard lists it: its article, its author's link with it and its content parameters (status).
    /// </summary>
    public class ReviewInformation
    {
        public Article ReviewArticle { get; set; }

        public ArticleAuthor ReviewAuthor { get; set; }

        public ContentParameterCollection ReviewParameters { get; set; }
    }
}
