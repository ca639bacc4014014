using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A comment of a public user on an article (table article_comment).
    /// </summary>
    [Serializable]
    public class ArticleComment
    {
        public int Id { get; set; }

        public int ArticleId { get; set; }

        public int? UserId { get; set; }

        public string Comment { get; set; }

        public string Email { get; set; }

        public string Nickname { get; set; }

        public bool Enabled { get; set; }

        public DateTime Created { get; set; }
    }
}
