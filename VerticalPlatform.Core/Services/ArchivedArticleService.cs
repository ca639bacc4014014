using System;
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The articles that the archive task moved out of the article table, and their marks to be restored.
    /// </summary>
    public class ArchivedArticleService
    {
        /// <summary>
        /// ReadArchivedArticle reads each of these columns by name, so a column removed here makes
        /// every read fail.
        /// </summary>
        private const string ArchivedColumns =
            "SELECT archived_article_id, article_id, site_id, article_type_id, article_title, author_name, date_published, archived, is_restore";

        /// <summary>
        /// A page (pageIndex from 1) of the site's archived articles of a type (-1: any type) whose title and author name contain the
        /// texts given (null matches all), newest first, with the count of all.
        /// </summary>
        public ArchivedArticleCollection GetArchivedArticles(int siteId, int articleTypeId, string articleTitle, string articleAuthor, int pageIndex, int pageSize)
        {
            // TotalCount is set only from returned rows. An empty result, or a page past the last
            // row, leaves it 0 instead of the real count.
            ArchivedArticleCollection articles = new ArchivedArticleCollection { TotalCount = 0 };
            // COUNT(*) OVER () counts every matching row before OFFSET and LIMIT, so one query
            // gives both the page and the total. The ::text casts let PostgreSQL type a null
            // parameter. ILIKE ignores case, and a % or _ in the search text acts as a wildcard.
            // The id after archived keeps the order fixed for rows archived at the same time, so
            // pages neither repeat nor skip rows. With pageIndex 3 and pageSize 20, skip is 40; a
            // pageIndex of 0 or 1 gives 0.
            articles.AddRange(DataAccess.Query(
                ArchivedColumns + ", COUNT(*) OVER () AS total_count FROM archived_article WHERE site_id = @siteId AND (@articleTypeId < 0 OR article_type_id = @articleTypeId) " +
                "AND (@title::text IS NULL OR article_title ILIKE '%' || @title || '%') AND (@author::text IS NULL OR author_name ILIKE '%' || @author || '%') " +
                "ORDER BY archived DESC, archived_article_id DESC OFFSET @skip LIMIT @take",
                new { siteId, articleTypeId, title = articleTitle, author = articleAuthor, skip = Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize },
                r =>
                {
                    // Every row carries the same total, so setting it on each row leaves the right
                    // value.
                    articles.TotalCount = (int)r.Get<long>("total_count");
                    return ReadArchivedArticle(r);
                }));
            return articles;
        }

        /// <summary>
        /// The archived article, or null.
        /// </summary>
        public ArchivedArticle GetArchivedArticle(int archivedArticleId)
        {
            return DataAccess.QuerySingle(ArchivedColumns + " FROM archived_article WHERE archived_article_id = @archivedArticleId", new { archivedArticleId }, ReadArchivedArticle);
        }

        /// <summary>
        /// The archived copy of the article, or null.
        /// </summary>
        public ArchivedArticle GetArchivedArticleByArticleId(int articleId)
        {
            return DataAccess.QuerySingle(ArchivedColumns + " FROM archived_article WHERE article_id = @articleId", new { articleId }, ReadArchivedArticle);
        }

        /// <summary>
        /// Keeps whether the archived article is to be restored.
        /// </summary>
        public void SaveArchivedArticle(ArchivedArticle article)
        {
            // Only is_restore is written; the other columns of the archived row stay as the
            // archive task left them.
            DataAccess.Execute("UPDATE archived_article SET is_restore = @isRestore WHERE archived_article_id = @id", new { isRestore = article.IsRestore, id = article.Id });
        }

        private static ArchivedArticle ReadArchivedArticle(IDataRecord record)
        {
            return new ArchivedArticle
            {
                Id = record.Get<int>("archived_article_id"),
                ArticleId = record.Get<int>("article_id"),
                SiteId = record.Get<int>("site_id"),
                TypeId = record.Get<int>("article_type_id"),
                Title = record.Get<string>("article_title"),
                AuthorName = record.Get<string>("author_name"),
                DatePublished = record.Get<DateTime>("date_published"),
                Archived = record.Get<DateTime>("archived"),
                IsRestore = record.Get<bool>("is_restore")
            };
        }
    }
}
