using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An author of an article (table article_author); Verified is set when the author confirmed it; GiftCardId is the
    /// voucher that paid the author of a review.
    /// </summary>
    [Serializable]
    public class ArticleAuthor
    {
        public int Id { get; set; }

        public int ArticleId { get; set; }

        public int AuthorId { get; set; }

        public bool Verified { get; set; }

        public string GiftCardId { get; set; }
    }
}
