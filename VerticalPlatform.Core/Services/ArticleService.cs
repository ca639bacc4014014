using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Articles (table article) and article types (article_type).
    /// </summary>
    public class ArticleService
    {
        /// <summary>
        /// The article, or null.
        /// </summary>
        public Article GetArticle(int articleId)
        {
            return DataAccess.QuerySingle(
                "SELECT article_id, site_id, article_title, article_type_id, enabled FROM article WHERE article_id = @articleId",
                new { articleId },
                r => new Article
                {
                    Id = r.Get<int>("article_id"),
                    SiteId = r.Get<int>("site_id"),
                    Title = r.Get<string>("article_title"),
                    TypeId = r.Get<int>("article_type_id"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// The article type, or null.
        /// </summary>
        public ArticleType GetArticleType(int articleTypeId)
        {
            return DataAccess.QuerySingle(
                "SELECT article_type_id, site_id, article_type FROM article_type WHERE article_type_id = @articleTypeId",
                new { articleTypeId },
                ReadArticleType);
        }

        public ArticleTypeCollection GetArticleTypes(int siteId)
        {
            ArticleTypeCollection types = new ArticleTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT article_type_id, site_id, article_type FROM article_type WHERE site_id = @siteId ORDER BY article_type",
                new { siteId },
                ReadArticleType));
            return types;
        }

        private static ArticleType ReadArticleType(System.Data.IDataRecord record)
        {
            return new ArticleType
            {
                Id = record.Get<int>("article_type_id"),
                SiteId = record.Get<int>("site_id"),
                ArticleTypeName = record.Get<string>("article_type")
            };
        }
    }
}
