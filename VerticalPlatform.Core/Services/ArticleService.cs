/*
 * Reads and writes articles, article templates, and the records around them: types with their
 * parameters and templates, sections, settings, authors, comments, custom properties and review
 * types. Every method sends PostgreSQL SQL with named parameters through the static DataAccess and
 * turns rows into entities with the Read methods at the end. Paged lists add COUNT(*) OVER () to
 * the select and copy it into TotalCount from the row callback. Articles and templates share the
 * article table and differ only in is_article_template. The compound saves run inside a
 * TransactionScope and call the single-table saves in a fixed order, so each new article id exists
 * before any child row that refers to it is written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Transactions;
using System.Web.Script.Serialization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Web.Dto.Articles;
using Article = VerticalPlatform.Core.Data.Entities.Article;
using ArticleConfiguration = VerticalPlatform.Core.Web.Dto.Articles.Article;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Articles and article templates, their types, type parameters and templates, sections, authors, comments and custom properties.
    /// </summary>
    public class ArticleService
    {
        /// <summary>
        /// Every article query starts from this column list with alias a. ReadArticle reads exactly
        /// these names, so a column added here must also be read there, and the reverse.
        /// </summary>
        private const string ArticleColumns =
            "SELECT a.article_id, a.site_id, a.article_type_id, a.article_title, a.sub_title, a.short_title, a.summary, a.thumbnail_image_code, " +
            "a.is_external, a.external_url_id, a.open_in_new_window, a.is_article_template, a.article_template_id, a.published, a.enabled, a.deleted, " +
            "a.date_published, a.start_date, a.end_date, a.featured_identifier, a.exclude_from_search, a.search_content_modified, " +
            "a.flag1, a.flag2, a.flag3, a.flag4, a.created, a.modified";

        /// <summary>
        /// This list uses alias au, and QueryAuthors prepends it to each FROM clause it is given.
        /// Joined queries therefore still return only author columns.
        /// </summary>
        private const string AuthorColumns =
            "SELECT au.author_id, au.site_id, au.title, au.first_name, au.last_name, au.organization, au.position, au.department, au.profile_html, " +
            "au.email, au.country_id, au.degree, au.speaker_title, au.author_type_id, au.has_image, au.enabled";

        /// <summary>
        /// CommentColumns leaves out FROM, so QueryComments and GetArticleComment can put the
        /// window count between the column list and their FROM clause.
        /// </summary>
        private const string CommentColumns =
            "SELECT c.article_comment_id, c.article_id, c.user_id, c.comment, c.email, c.nickname, c.enabled, c.created";

        /// <summary>
        /// The list's sort names (the grids' SortExpression) and the columns that they sort by.
        /// </summary>
        private static readonly Dictionary<string, string> ArticleSortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "id", "a.article_id" },
            { "title", "a.article_title" },
            { "type", "a.article_type_id" },
            { "created", "a.created" },
            { "modified", "a.modified" },
            { "published", "a.published" },
            { "enabled", "a.enabled" },
            { "datepublished", "a.date_published" }
        };

        #region Articles

        /// <summary>
        /// The article or template, or null.
        /// </summary>
        public Article GetArticle(int articleId)
        {
            // QuerySingle returns null when no row matches. Deleted articles and templates are
            // still returned, because the WHERE clause looks only at the id.
            return DataAccess.QuerySingle(ArticleColumns + " FROM article a WHERE a.article_id = @articleId", new { articleId }, ReadArticle);
        }

        /// <summary>
        /// The site's articles (or templates) of a type that are not deleted, by title.
        /// </summary>
        public ArticleCollection GetArticles(int siteId, int articleTypeId, bool isArticleTemplate)
        {
            // This overload has no paging, so it reads all matching rows at once.
            ArticleCollection articles = new ArticleCollection();
            articles.AddRange(DataAccess.Query(
                ArticleColumns + " FROM article a WHERE a.site_id = @siteId AND a.article_type_id = @articleTypeId " +
                "AND a.is_article_template = @isArticleTemplate AND NOT a.deleted ORDER BY a.article_title",
                new { siteId, articleTypeId, isArticleTemplate },
                ReadArticle));
            // Every row is loaded here, so the count of the loaded list is also the total. Lists
            // are expected to read TotalCount whether or not they were paged.
            articles.TotalCount = articles.Count;
            return articles;
        }

        /// <summary>
        /// A page (pageIndex from 1) of the site's articles or templates that match the filters, sorted by sortColumn (a sort name
        /// of the lists: Id, Title, Created, modified ...) and sortDirection (asc or desc). A null filter matches all; deleted null
        /// or false gives the articles that are not deleted; featuredIdentifier matches articles that have one of its levels.
        /// </summary>
        public ArticleCollection GetArticles(int siteId, int? articleTypeId, bool isArticleTemplate, string articleTitle, DateTime? startDate, DateTime? endDate,
            int? featuredIdentifier, int? authorId, int pageIndex, int pageSize, bool? enabled = null, bool? published = null, string sortColumn = null,
            string sortDirection = null, bool isHistory = false, bool? deleted = null)
        {
            // When deleted is null it is treated as false, so this overload returns deleted
            // articles only when the caller passes true. Every filter and the sort go to
            // QueryArticles unchanged.
            return QueryArticles(siteId, articleTypeId, isArticleTemplate, articleTitle, startDate, endDate, featuredIdentifier, authorId, pageIndex, pageSize,
                enabled, published, deleted ?? false, sortColumn, sortDirection);
        }

        /// <summary>
        /// A page (pageIndex from 1) of the site's deleted (byDeleted) or not deleted articles or templates that match the filters.
        /// </summary>
        public ArticleCollection GetArticles(int siteId, int? articleTypeId, bool isTemplate, string articleTitle, DateTime? fromDate, DateTime? toDate,
            int? selectedFeaturedIdentifier, int? author, int pageIndex, int pageSize, string sortColumn, string sortDirection, bool byDeleted)
        {
            // enabled and published are passed as null, so this overload never filters on them;
            // only the deleted flag, the dates and the other filters apply.
            return QueryArticles(siteId, articleTypeId, isTemplate, articleTitle, fromDate, toDate, selectedFeaturedIdentifier, author, pageIndex, pageSize,
                null, null, byDeleted, sortColumn, sortDirection);
        }

        /// <summary>
        /// The featured identifier of the chosen levels: bit 8 no level, 4 level 1, 2 level 2, 1 level 3.
        /// </summary>
        public int GetFeaturedIdentifier(bool noLevels, bool level1, bool level2, bool level3)
        {
            // The levels are ORed as bits. For example, level 1 and level 3 give 4 | 1 = 5, and
            // choosing none of the four gives 0. QueryArticles treats a filter of 0 as matching
            // nothing, not as matching all.
            return (noLevels ? 8 : 0) | (level1 ? 4 : 0) | (level2 ? 2 : 0) | (level3 ? 1 : 0);
        }

        /// <summary>
        /// Whether the article shows now: not deleted, and today within its start and end dates.
        /// </summary>
        public bool CheckArticleEnabledStatus(Article article)
        {
            // The clock is read once, so the start and end checks compare against the same
            // instant.
            DateTime now = DateTime.Now;
            // StartDate is compared with the full time, but EndDate is compared by day only. An
            // article starting at 15:00 today is off at 10:00 today, while one ending at 08:00
            // today is still on at 20:00 today. Deleted articles are always off.
            return !article.Deleted && (!article.StartDate.HasValue || article.StartDate.Value <= now) && (!article.EndDate.HasValue || article.EndDate.Value.Date >= now.Date);
        }

        /// <summary>
        /// Sets the article's enabled status from its dates (CheckArticleEnabledStatus), kept in the database when save is set.
        /// </summary>
        public bool ApplyArticleDisplayLogic(Article article, bool save)
        {
            // The in-memory article is changed even when save is false, so a caller may adjust it
            // first and persist it later with SaveArticle.
            article.Enabled = CheckArticleEnabledStatus(article);
            if (save)
            {
                // Only the enabled column is written; modified is left as it was.
                DataAccess.Execute("UPDATE article SET enabled = @enabled WHERE article_id = @articleId", new { enabled = article.Enabled, articleId = article.Id });
            }

            // The value returned is the one just computed, so callers can branch on it without
            // calling CheckArticleEnabledStatus again.
            return article.Enabled;
        }

        /// <summary>
        /// Adds (Id 0) or updates the article's own columns.
        /// </summary>
        public void SaveArticle(Article article)
        {
            // The same parameter object serves both the insert and the update below. The insert
            // ignores articleId, and the update ignores nothing.
            object args = new
            {
                articleId = article.Id,
                siteId = article.SiteId,
                typeId = article.TypeId,
                title = article.Title,
                subTitle = article.SubTitle,
                shortTitle = article.ShortTitle,
                summary = article.Summary,
                thumbnail = article.ThumbnailImageCode,
                isExternal = article.IsExternal,
                externalUrlId = article.ExternalUrlId,
                newWindow = article.OpenInNewWindow,
                isTemplate = article.IsArticleTemplate,
                templateId = article.ArticleTemplateId,
                published = article.Published,
                enabled = article.Enabled,
                deleted = article.Deleted,
                datePublished = article.DatePublished == default(DateTime) ? DateTime.Now : article.DatePublished,
                startDate = article.StartDate,
                endDate = article.EndDate,
                featured = article.FeaturedIdentifier,
                excludeFromSearch = article.ExcludeFromSearch,
                searchModified = article.SearchContentModified,
                flag1 = article.Flag1,
                flag2 = article.Flag2,
                flag3 = article.Flag3,
                flag4 = article.Flag4
            };

            // Id 0 means new. Any other value updates that row, and if the row does not exist
            // nothing is written and no error is raised.
            if (article.Id == 0)
            {
                // RETURNING gives the generated key, and it is stored back on the entity. The
                // composite SaveArticle depends on this for sections, authors, URLs, properties
                // and tags. An unset DatePublished becomes the current local time.
                article.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO article (site_id, article_type_id, article_title, sub_title, short_title, summary, thumbnail_image_code, is_external, " +
                    "external_url_id, open_in_new_window, is_article_template, article_template_id, published, enabled, deleted, date_published, start_date, " +
                    "end_date, featured_identifier, exclude_from_search, search_content_modified, flag1, flag2, flag3, flag4) VALUES (@siteId, @typeId, @title, " +
                    "@subTitle, @shortTitle, @summary, @thumbnail, @isExternal, @externalUrlId, @newWindow, @isTemplate, @templateId, @published, @enabled, " +
                    "@deleted, @datePublished, @startDate, @endDate, @featured, @excludeFromSearch, @searchModified, @flag1, @flag2, @flag3, @flag4) RETURNING article_id",
                    args);
            }
            else
            {
                // The update rewrites every column from the entity, including site, type and
                // deleted, and stamps modified with the UTC clock. A partly loaded entity
                // therefore overwrites stored values with its defaults.
                DataAccess.Execute(
                    "UPDATE article SET site_id = @siteId, article_type_id = @typeId, article_title = @title, sub_title = @subTitle, short_title = @shortTitle, " +
                    "summary = @summary, thumbnail_image_code = @thumbnail, is_external = @isExternal, external_url_id = @externalUrlId, " +
                    "open_in_new_window = @newWindow, is_article_template = @isTemplate, article_template_id = @templateId, published = @published, " +
                    "enabled = @enabled, deleted = @deleted, date_published = @datePublished, start_date = @startDate, end_date = @endDate, " +
                    "featured_identifier = @featured, exclude_from_search = @excludeFromSearch, search_content_modified = @searchModified, flag1 = @flag1, " +
                    "flag2 = @flag2, flag3 = @flag3, flag4 = @flag4, modified = now() AT TIME ZONE 'utc' WHERE article_id = @articleId",
                    args);
            }
        }

        /// <summary>
        /// Saves the article as AddArticle edits it, in one transaction: the external URL (url, for an external article), the article with
        /// its locations' flags, the template's sections for an article made from a template (useTemplate), its authors in order, the
        /// template's settings, its fixed URL, whether it is its type's default article, its custom property values and its tags.
        /// </summary>
        public void SaveArticle(Article article, AuthorCollection authors, Url url, ArticleSettingCollection articleSettings, bool useTemplate, bool isArticleTemplate,
            int siteId, string fixedUrl, bool isDefaultArticle, ArticleCustomPropertyCollection customProperties, GeoLocation geoLocation, TagInformation tagInformation)
        {
            // Nothing is committed unless scope.Complete is reached at the end. An exception
            // anywhere before it leaves the scope incomplete, and its work is rolled back when the
            // scope is disposed.
            using (TransactionScope scope = new TransactionScope())
            {
                // The URL is saved before the article so that its id can go into ExternalUrlId in
                // the same write. When url is null, ExternalUrlId keeps whatever value the caller
                // left on it.
                if (url != null)
                {
                    ServiceFactory.CreateService<UrlService>().SaveUrl(url);
                    article.ExternalUrlId = url.Id;
                }

                // The four location flag words are copied onto the article before it is saved, so
                // they reach the article row. Without a geoLocation the flags stay as the caller
                // set them.
                if (geoLocation != null)
                {
                    article.Flag1 = geoLocation.CountryFlag1;
                    article.Flag2 = geoLocation.CountryFlag2;
                    article.Flag3 = geoLocation.CountryFlag3;
                    article.Flag4 = geoLocation.CountryFlag4;
                }

                // isNew must be read before SaveArticle runs, because SaveArticle replaces Id 0
                // with the new key.
                bool isNew = article.Id == 0;
                // The site and template flag from the arguments override any values already on the
                // entity.
                article.SiteId = siteId;
                article.IsArticleTemplate = isArticleTemplate;
                // This is the single-table save. After it, article.Id is valid for every step that
                // follows.
                SaveArticle(article);

                // Sections are copied only on creation. Saving an existing article with
                // useTemplate set never re-copies them, so later edits to the template do not
                // reach existing articles.
                if (isNew && useTemplate && article.ArticleTemplateId.HasValue)
                {
                    // INSERT ... SELECT copies each template section, with its title, order and
                    // resources JSON, into rows owned by the new article in one statement. When
                    // the template has no sections, nothing is inserted.
                    DataAccess.Execute(
                        "INSERT INTO article_section (article_id, section_title, sort_order, resources) " +
                        "SELECT @articleId, section_title, sort_order, resources FROM article_section WHERE article_id = @templateId",
                        new { articleId = article.Id, templateId = article.ArticleTemplateId.Value });
                }

                // A null author list is replaced by an empty one, so every existing author link is
                // removed, not left alone (see SaveArticleAuthors).
                SaveArticleAuthors(article.Id, authors ?? new AuthorCollection());
                // Settings are keyed by template_article_id, so these rows belong to this article
                // as a template.
                SaveArticleSettings(article.Id, articleSettings);

                // An empty fixedUrl keeps any existing fixed URL as it is; this branch never
                // deletes one.
                if (!string.IsNullOrEmpty(fixedUrl))
                {
                    // The article's existing fixed URL is reused when there is one, so only its
                    // address changes. Otherwise a new enabled one is built for this site and
                    // article.
                    FixedUrl articleUrl = ServiceFactory.CreateService<SiteService>().GetFixedUrl(ContentType.Article, article.Id)
                        ?? new FixedUrl { SiteId = siteId, ContentType = ContentType.Article, ContentId = article.Id, Enabled = true };
                    articleUrl.Url = fixedUrl;
                    ServiceFactory.CreateService<FixedUrlService>().SaveFixedUrl(articleUrl);
                }

                // Templates never take part in the default-article parameter. For articles,
                // SaveDefaultArticle may set or clear their type's default even when
                // isDefaultArticle is false.
                if (!isArticleTemplate)
                {
                    SaveDefaultArticle(article, isDefaultArticle);
                }

                // Each value is an upsert on (article_id, custom_property_id). Properties missing
                // from the list keep their stored values rather than being removed.
                foreach (ArticleCustomProperty property in customProperties ?? new ArticleCustomPropertyCollection())
                {
                    property.ArticleId = article.Id;
                    DataAccess.Execute(
                        "INSERT INTO article_custom_property (article_id, custom_property_id, custom_property_value) VALUES (@articleId, @propertyId, @value) " +
                        "ON CONFLICT (article_id, custom_property_id) DO UPDATE SET custom_property_value = EXCLUDED.custom_property_value",
                        new { articleId = article.Id, propertyId = property.CustomPropertyId, value = property.CustomPropertyValue });
                }

                // Tags are saved only when there is a content record to hang them on. ContentId is
                // set from the article first, so a new article's tags attach to its new id.
                if (tagInformation != null && tagInformation.Content != null)
                {
                    tagInformation.Content.ContentId = article.Id;
                    SaveTags(tagInformation);
                }

                // Complete comes after the last write. Any step that throws before this line rolls
                // back the URL, the article and all its child rows together.
                scope.Complete();
            }
        }

        /// <summary>
        /// Marks the article deleted (the caller sets Deleted, Published and Enabled): it leaves the article lists for the deleted list.
        /// </summary>
        public void RemoveArticle(Article article)
        {
            // Only the three flags and modified are written, straight from the entity. The row
            // keeps its sections, authors and the rest, so RestoreArticle can bring it back.
            DataAccess.Execute(
                "UPDATE article SET deleted = @deleted, published = @published, enabled = @enabled, modified = now() AT TIME ZONE 'utc' WHERE article_id = @articleId",
                new { deleted = article.Deleted, published = article.Published, enabled = article.Enabled, articleId = article.Id });
        }

        /// <summary>
        /// Brings a deleted article back (the caller clears Deleted); it shows again as its dates allow, unpublished.
        /// </summary>
        public void RestoreArticle(Article article)
        {
            // The enabled value comes from the entity's Deleted, StartDate and EndDate through
            // CheckArticleEnabledStatus. The published column is not written here.
            DataAccess.Execute(
                "UPDATE article SET deleted = @deleted, enabled = @enabled, modified = now() AT TIME ZONE 'utc' WHERE article_id = @articleId",
                new { deleted = article.Deleted, enabled = CheckArticleEnabledStatus(article), articleId = article.Id });
        }

        /// <summary>
        /// Deletes the site's article for good, with its authors, comments, sections, settings, custom property values, tags, locations,
        /// parameters, fixed URL and associations. Fails (DataException) while other articles are made from it or a review type uses it.
        /// </summary>
        public void DeleteArticle(int articleId, int siteId)
        {
            // The content-linked tables (tags, locations, parameters, fixed URLs, associations)
            // key rows by content type and id. This is the article content type's number for those
            // conditions.
            int article = (int)ContentType.Article;
            // All the deletes run in one scope, so a failure part way leaves every table
            // untouched.
            using (TransactionScope scope = new TransactionScope())
            {
                // Children go first and the article row last, so no foreign key still points at it
                // when it is removed. Tags are deleted before their content_tag rows for the same
                // reason. Associations are cleared in both directions.
                DataAccess.Execute(
                    "DELETE FROM article_author WHERE article_id = @articleId; " +
                    "DELETE FROM article_comment WHERE article_id = @articleId; " +
                    "DELETE FROM article_section WHERE article_id = @articleId; " +
                    "DELETE FROM article_setting WHERE template_article_id = @articleId; " +
                    "DELETE FROM article_custom_property WHERE article_id = @articleId; " +
                    "DELETE FROM tag WHERE content_tag_id IN (SELECT content_tag_id FROM content_tag WHERE content_type_id = @article AND content_id = @articleId); " +
                    "DELETE FROM content_tag WHERE content_type_id = @article AND content_id = @articleId; " +
                    "DELETE FROM content_location WHERE content_type_id = @article AND content_id = @articleId; " +
                    "DELETE FROM content_parameter WHERE content_type_id = @article AND content_id = @articleId; " +
                    "DELETE FROM fixed_url WHERE content_type_id = @article AND content_id = @articleId; " +
                    "DELETE FROM content_to_content WHERE (content_type_id = @article AND content_id = @articleId) " +
                    "OR (associated_content_type_id = @article AND associated_content_id = @articleId); " +
                    "DELETE FROM article_type_template WHERE template_id = @articleId; " +
                    "DELETE FROM article WHERE article_id = @articleId AND site_id = @siteId",
                    new { articleId, siteId, article });
                // This is reached only if the batch ran without error.
                scope.Complete();
            }
        }

        /// <summary>
        /// Moves the articles of the old type (and template) to the new type and template.
        /// </summary>
        public void ChangeArticleType(int newArticleTypeId, int newArticleTemplateId, int oldArticleTypeId, int oldArticleTemplateId, ArticleCollection articles)
        {
            // Three conditions must all hold: the article is in the list, it still has the old
            // type, and, when an old template is given, it has that template. A template id of 0
            // or less becomes NULL; for the new template that clears article_template_id. An empty
            // list updates nothing.
            DataAccess.Execute(
                "UPDATE article SET article_type_id = @newArticleTypeId, article_template_id = @newTemplateId, modified = now() AT TIME ZONE 'utc' " +
                "WHERE article_id = ANY(@articleIds) AND article_type_id = @oldArticleTypeId AND (@oldTemplateId::integer IS NULL OR article_template_id = @oldTemplateId)",
                new
                {
                    newArticleTypeId,
                    newTemplateId = newArticleTemplateId > 0 ? (int?)newArticleTemplateId : null,
                    articleIds = articles.Select(a => a.Id).ToArray(),
                    oldArticleTypeId,
                    oldTemplateId = oldArticleTemplateId > 0 ? (int?)oldArticleTemplateId : null
                });
        }

        /// <summary>
        /// The articles (not deleted) made from the template.
        /// </summary>
        public ArticleCollection GetArticleTypeByArticleTemplateId(int templateArticleId)
        {
            // Deleted articles are left out, so a template with only deleted articles made from it
            // returns an empty list.
            ArticleCollection articles = new ArticleCollection();
            articles.AddRange(DataAccess.Query(
                ArticleColumns + " FROM article a WHERE a.article_template_id = @templateArticleId AND NOT a.deleted ORDER BY a.article_id",
                new { templateArticleId },
                ReadArticle));
            return articles;
        }

        /// <summary>
        /// Whether the article type has a default article (its ArticleTypeSettingsIsDefaultArticle parameter).
        /// </summary>
        public bool IsDefaultArticleAssociatedWithArticleType(int articleTypeId)
        {
            // The default article is held as a type parameter whose value is the article id as
            // text; SaveDefaultArticle writes it.
            ArticleTypeParameter parameter = GetArticleTypeParameter(articleTypeId, ParameterType.ArticleTypeSettingsIsDefaultArticle);
            // An empty value counts as no default; SaveDefaultArticle writes an empty value when
            // it clears one.
            return parameter != null && !string.IsNullOrEmpty(parameter.Value);
        }

        /// <summary>
        /// The address of the fixed URL on the site's public primary alias.
        /// </summary>
        public string GetPublicPreviewUrl(FixedUrl fixedUrl)
        {
            // The alias and the site are looked up separately. The site decides the scheme, and
            // the alias gives the host.
            SiteService siteService = ServiceFactory.CreateService<SiteService>();
            HttpAlias alias = siteService.GetPrimaryHttpAlias(fixedUrl.SiteId);
            Site site = siteService.GetSite(fixedUrl.SiteId);
            string host = alias == null ? string.Empty : (site != null && site.IsHttps ? "https://" : "http://") + alias.HttpAliasName;
            // TrimStart removes every leading slash, so the address never has a doubled slash
            // after the host.
            return host + "/" + fixedUrl.Url.TrimStart('/');
        }

        #endregion

        #region Sections (the section editor)

        /// <summary>
        /// The article's sections as the section editor edits them, or null when there is no such article.
        /// </summary>
        public ArticleConfiguration GetArticleConfigurationEntity(int articleId)
        {
            // Only the id and title are taken from the article; a missing article returns null
            // before any section query runs.
            Article article = GetArticle(articleId);
            if (article == null)
            {
                return null;
            }

            // SimpleTypeResolver writes and reads a __type entry for each object, so Resource
            // subclasses stored in the JSON come back as their own types.
            // SaveArticleConfigurationEntity uses the same resolver so that both directions match.
            JavaScriptSerializer serializer = new JavaScriptSerializer(new SimpleTypeResolver());
            // The DTO holds only id, title and sections; none of the article's other columns are
            // carried through the editor.
            ArticleConfiguration configuration = new ArticleConfiguration { Id = article.Id, Title = article.Title };
            // The sections are ordered by sort_order, with the row id as tie breaker. Each
            // resources column holds a JSON array that is deserialized into a Resource list.
            configuration.Sections.AddRange(DataAccess.Query(
                "SELECT article_section_id, section_title, resources FROM article_section WHERE article_id = @articleId ORDER BY sort_order, article_section_id",
                new { articleId },
                r => new Section
                {
                    Id = r.Get<int>("article_section_id"),
                    Title = r.Get<string>("section_title"),
                    Resources = serializer.Deserialize<List<Resource>>(r.Get<string>("resources"))
                }));
            // A valid article with no sections returns a configuration whose Sections list is
            // empty, not null.
            return configuration;
        }

        /// <summary>
        /// Replaces the article's sections with the editor's, in their order.
        /// </summary>
        public void SaveArticleConfigurationEntity(ArticleConfiguration article)
        {
            // The resolver must match the one used by GetArticleConfigurationEntity, or the __type
            // entries written here would not be read back.
            JavaScriptSerializer serializer = new JavaScriptSerializer(new SimpleTypeResolver());
            // The delete and the inserts share one scope. A failure part way leaves the old
            // sections in place rather than a partial set.
            using (TransactionScope scope = new TransactionScope())
            {
                // Sections are replaced, not matched. Every save deletes them all and inserts new
                // rows, so section ids change on each save.
                DataAccess.Execute("DELETE FROM article_section WHERE article_id = @articleId", new { articleId = article.Id });
                // The list position becomes the sort order starting at 1: the editor's third
                // section gets sort_order 3, whatever order the rows had before.
                for (int i = 0; i < article.Sections.Count; i++)
                {
                    Section section = article.Sections[i];
                    // A null Resources is stored as an empty JSON array, so a later read never
                    // finds a null column to deserialize.
                    DataAccess.Execute(
                        "INSERT INTO article_section (article_id, section_title, sort_order, resources) VALUES (@articleId, @title, @sortOrder, @resources)",
                        new { articleId = article.Id, title = section.Title, sortOrder = i + 1, resources = serializer.Serialize(section.Resources ?? new List<Resource>()) });
                }

                // Flagging search_content_modified marks the article for re-indexing; it is set
                // even when the section list is empty.
                DataAccess.Execute("UPDATE article SET modified = now() AT TIME ZONE 'utc', search_content_modified = TRUE WHERE article_id = @articleId", new { articleId = article.Id });
                scope.Complete();
            }
        }

        #endregion

        #region Article settings

        /// <summary>
        /// The settings of an article template.
        /// </summary>
        public ArticleSettingCollection GetArticleSettings(int articleId)
        {
            // Rows come back in creation order because the query sorts by their id.
            ArticleSettingCollection settings = new ArticleSettingCollection();
            settings.AddRange(DataAccess.Query(
                "SELECT article_setting_id, template_article_id, article_setting_name, article_setting_value, enabled FROM article_setting " +
                "WHERE template_article_id = @articleId ORDER BY article_setting_id",
                new { articleId },
                r => new ArticleSetting
                {
                    Id = r.Get<int>("article_setting_id"),
                    TemplateArticleId = r.Get<int>("template_article_id"),
                    ArticleSettingName = r.Get<string>("article_setting_name"),
                    ArticleSettingValue = r.Get<string>("article_setting_value"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return settings;
        }

        #endregion

        #region Article types

        /// <summary>
        /// The site's article types by name.
        /// </summary>
        public ArticleTypeCollection GetArticleTypes(int siteId)
        {
            // Disabled types are included; GetSiteArticleTypes leaves them out.
            return QueryArticleTypes("WHERE site_id = @siteId", new { siteId });
        }

        /// <summary>
        /// The site's enabled article types by name.
        /// </summary>
        public ArticleTypeCollection GetSiteArticleTypes(int siteId)
        {
            // The filter is the boolean column itself, so rows where enabled is NULL are dropped
            // along with false ones.
            return QueryArticleTypes("WHERE site_id = @siteId AND enabled", new { siteId });
        }

        /// <summary>
        /// The article type, or null.
        /// </summary>
        public ArticleType GetArticleType(int articleTypeId)
        {
            // The same query helper as the lists is used, so this returns the first row of a list
            // with zero or one rows.
            return QueryArticleTypes("WHERE article_type_id = @articleTypeId", new { articleTypeId }).FirstOrDefault();
        }

        /// <summary>
        /// Id 0 inserts and takes the generated key; any other Id updates every column from the
        /// entity.
        /// </summary>
        public void SaveArticleType(ArticleType articleType)
        {
            // The site id is part of the update too, so a type can be moved to another site
            // through this call.
            object args = new { id = articleType.Id, siteId = articleType.SiteId, name = articleType.ArticleTypeName, contentBased = articleType.ContentBased, enabled = articleType.Enabled };
            if (articleType.Id == 0)
            {
                articleType.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO article_type (site_id, article_type, content_based, enabled) VALUES (@siteId, @name, @contentBased, @enabled) RETURNING article_type_id", args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE article_type SET site_id = @siteId, article_type = @name, content_based = @contentBased, enabled = @enabled WHERE article_type_id = @id", args);
            }
        }

        /// <summary>
        /// All parameters of the type, in creation order; there is at most one row for each
        /// parameter kind because of the upsert in SaveArticleTypeParameters.
        /// </summary>
        public ArticleTypeParameterCollection GetArticleTypeParameters(int articleTypeId)
        {
            ArticleTypeParameterCollection parameters = new ArticleTypeParameterCollection();
            parameters.AddRange(DataAccess.Query(
                "SELECT article_type_parameter_id, article_type_id, parameter_type_id, parameter_value, enabled FROM article_type_parameter " +
                "WHERE article_type_id = @articleTypeId ORDER BY article_type_parameter_id",
                new { articleTypeId },
                ReadArticleTypeParameter));
            return parameters;
        }

        /// <summary>
        /// The article type's parameter of that kind, or null.
        /// </summary>
        public ArticleTypeParameter GetArticleTypeParameter(int articleTypeId, ParameterType parameterType)
        {
            // The enum is sent as its integer, the same way it is stored in parameter_type_id.
            return DataAccess.QuerySingle(
                "SELECT article_type_parameter_id, article_type_id, parameter_type_id, parameter_value, enabled FROM article_type_parameter " +
                "WHERE article_type_id = @articleTypeId AND parameter_type_id = @parameterType",
                new { articleTypeId, parameterType = (int)parameterType },
                ReadArticleTypeParameter);
        }

        /// <summary>
        /// Adds or updates each parameter (one of each kind an article type).
        /// </summary>
        public void SaveArticleTypeParameters(ArticleTypeParameterCollection parameters)
        {
            // The upserts run in one scope, so a failing parameter rolls back the ones already
            // written in this call.
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (ArticleTypeParameter parameter in parameters)
                {
                    // New rows are created enabled. On conflict only the value changes and the
                    // enabled flag stays as stored. RETURNING yields the existing row's id on
                    // update and the new id on insert, so parameter.Id is correct in both cases.
                    parameter.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO article_type_parameter (article_type_id, parameter_type_id, parameter_value, enabled) VALUES (@typeId, @parameterType, @value, TRUE) " +
                        "ON CONFLICT (article_type_id, parameter_type_id) DO UPDATE SET parameter_value = EXCLUDED.parameter_value RETURNING article_type_parameter_id",
                        new { typeId = parameter.ArticleTypeId, parameterType = (int)parameter.ParameterType, value = parameter.Value });
                }

                // Complete is reached only after every parameter has been written.
                scope.Complete();
            }
        }

        #endregion

        #region Article type templates

        /// <summary>
        /// Templates are listed in creation order by their row id.
        /// </summary>
        public ArticleTypeTemplateCollection GetArticleTypeTemplates(int articleTypeId)
        {
            return QueryArticleTypeTemplates("WHERE article_type_id = @articleTypeId", new { articleTypeId });
        }

        /// <summary>
        /// This covers every article type of the site, again in creation order.
        /// </summary>
        public ArticleTypeTemplateCollection GetArticleTypeTemplatesForSite(int siteId)
        {
            return QueryArticleTypeTemplates("WHERE site_id = @siteId", new { siteId });
        }

        /// <summary>
        /// The article type's template of that template article, or null.
        /// </summary>
        public ArticleTypeTemplate GetArticleTypeTemplate(int articleTypeId, int templateId)
        {
            // The pair of article type and template article picks one row; if several exist, the
            // oldest one is returned.
            return QueryArticleTypeTemplates("WHERE article_type_id = @articleTypeId AND template_id = @templateId", new { articleTypeId, templateId }).FirstOrDefault();
        }

        /// <summary>
        /// Id 0 inserts a full row. Updates change only page and enabled, so site, type and
        /// template article are fixed once a row exists.
        /// </summary>
        public void SaveArticleTypeTemplate(ArticleTypeTemplate articleTypeTemplate)
        {
            object args = new
            {
                id = articleTypeTemplate.Id,
                siteId = articleTypeTemplate.SiteId,
                typeId = articleTypeTemplate.ArticleTypeId,
                templateId = articleTypeTemplate.TemplateId,
                pageId = articleTypeTemplate.PageId,
                enabled = articleTypeTemplate.Enabled
            };
            if (articleTypeTemplate.Id == 0)
            {
                articleTypeTemplate.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO article_type_template (site_id, article_type_id, template_id, page_id, enabled) VALUES (@siteId, @typeId, @templateId, @pageId, @enabled) " +
                    "RETURNING article_type_template_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE article_type_template SET page_id = @pageId, enabled = @enabled WHERE article_type_template_id = @id", args);
            }
        }

        #endregion

        #region Authors

        /// <summary>
        /// The site's authors by name.
        /// </summary>
        public AuthorCollection GetAuthors(int siteId)
        {
            // Authors are sorted by first name, then last name; disabled authors are included.
            return QueryAuthors("FROM author au WHERE au.site_id = @siteId ORDER BY au.first_name, au.last_name", new { siteId });
        }

        /// <summary>
        /// The site's authors by name from row startRow to row endRow (from 1), with the count of all.
        /// </summary>
        public AuthorCollection GetAuthors(int siteId, int startRow, int endRow)
        {
            // null filters make the shared query match every author of the site, so this is just a
            // page of all authors.
            return GetAuthorsByAuthorIdOrFirstNameOrLastName(siteId, null, null, null, startRow, endRow);
        }

        /// <summary>
        /// The site's authors of that id, or whose first and last names start with the ones given (null matches all), by name,
        /// from row startRow to row endRow (from 1), with the count of all.
        /// </summary>
        public AuthorCollection GetAuthorsByAuthorIdOrFirstNameOrLastName(int siteId, int? authorId, string firstName, string lastName, int startRow, int endRow)
        {
            // Names match by prefix in any case, so "jo" matches "John" and "Josh". The author id
            // breaks ties so that pages do not overlap. Rows 11 to 20 give skip 10 and take 10,
            // and an end row before the start row gives take 0.
            return QueryAuthors(
                ", COUNT(*) OVER () AS total_count FROM author au WHERE au.site_id = @siteId AND (@authorId::integer IS NULL OR au.author_id = @authorId) " +
                "AND (@firstName::text IS NULL OR au.first_name ILIKE @firstName || '%') AND (@lastName::text IS NULL OR au.last_name ILIKE @lastName || '%') " +
                "ORDER BY au.first_name, au.last_name, au.author_id OFFSET @skip LIMIT @take",
                new { siteId, authorId, firstName, lastName, skip = Math.Max(startRow - 1, 0), take = Math.Max(endRow - startRow + 1, 0) });
        }

        /// <summary>
        /// Only enabled authors, in the same name order as GetAuthors.
        /// </summary>
        public AuthorCollection GetEnabledAuthors(int siteId)
        {
            return QueryAuthors("FROM author au WHERE au.site_id = @siteId AND au.enabled ORDER BY au.first_name, au.last_name", new { siteId });
        }

        /// <summary>
        /// The author, or null.
        /// </summary>
        public Author GetAuthor(int authorId)
        {
            // With no such author the list is empty and FirstOrDefault gives null.
            return QueryAuthors("FROM author au WHERE au.author_id = @authorId", new { authorId }).FirstOrDefault();
        }

        /// <summary>
        /// The article's authors in their order.
        /// </summary>
        public AuthorCollection GetAuthorsByArticle(int articleId)
        {
            // The author's place on the article (sort_order, written by SaveArticleAuthors)
            // decides the order, not the author's name.
            return QueryAuthors(
                "FROM author au JOIN article_author aa ON aa.author_id = au.author_id WHERE aa.article_id = @articleId ORDER BY aa.sort_order, aa.article_author_id",
                new { articleId });
        }

        /// <summary>
        /// The link of the author to the article, or null.
        /// </summary>
        public ArticleAuthor GetArticleAuthor(int articleId, int authorId)
        {
            // ArticleAuthorColumns already includes the FROM clause, so only the WHERE is
            // appended.
            return DataAccess.QuerySingle(
                ArticleAuthorColumns + " WHERE article_id = @articleId AND author_id = @authorId",
                new { articleId, authorId },
                r => new ArticleAuthor
                {
                    Id = r.Get<int>("article_author_id"),
                    ArticleId = r.Get<int>("article_id"),
                    AuthorId = r.Get<int>("author_id"),
                    Verified = r.Get<bool>("verified"),
                    GiftCardId = r.Get<string>("gift_card_id")
                });
        }

        /// <summary>
        /// The fixed URL that the author's profile gets: the author's own (its address changed to url), a new one, or null when url is empty.
        /// </summary>
        public FixedUrl GetAuthorFixedUrl(int authorId, int siteId, string url)
        {
            // An empty url means no fixed URL; SaveAuthor then leaves any existing one untouched.
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            // The author's existing fixed URL is reused so that only its address changes. For a
            // new author, authorId is 0 here; SaveAuthor sets ContentId to the real id before
            // saving.
            FixedUrl fixedUrl = ServiceFactory.CreateService<SiteService>().GetFixedUrl(ContentType.Authors, authorId)
                ?? new FixedUrl { SiteId = siteId, ContentType = ContentType.Authors, ContentId = authorId, Enabled = true };
            // The address is set on both paths, overwriting the stored address of a reused URL.
            fixedUrl.Url = url;
            return fixedUrl;
        }

        /// <summary>
        /// Adds (Id 0) or updates the author, and the fixed URL of the author's profile when one is given.
        /// </summary>
        public void SaveAuthor(Author author, FixedUrl fixedUrl)
        {
            // The same parameter object serves both branches. The insert uses siteId and the
            // update ignores it, so an author never moves between sites.
            object args = new
            {
                id = author.Id,
                siteId = author.SiteId,
                title = author.Title,
                firstName = author.FirstName,
                lastName = author.LastName,
                organization = author.Organization,
                position = author.Position,
                department = author.Department,
                profileHtml = author.ProfileHtml,
                email = author.Email,
                countryId = author.CountryId,
                degree = author.Degree,
                speakerTitle = author.SpeakerTitle,
                authorType = (int)author.AuthorType,
                hasImage = author.HasImage,
                enabled = author.Enabled
            };
            // The author and its fixed URL are committed together or not at all.
            using (TransactionScope scope = new TransactionScope())
            {
                // Id 0 inserts and stores the generated key on the entity before the fixed URL
                // needs it.
                if (author.Id == 0)
                {
                    author.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO author (site_id, title, first_name, last_name, organization, position, department, profile_html, email, country_id, degree, " +
                        "speaker_title, author_type_id, has_image, enabled) VALUES (@siteId, @title, @firstName, @lastName, @organization, @position, @department, " +
                        "@profileHtml, @email, @countryId, @degree, @speakerTitle, @authorType, @hasImage, @enabled) RETURNING author_id",
                        args);
                }
                else
                {
                    // Every editable column is rewritten from the entity, including has_image and
                    // enabled.
                    DataAccess.Execute(
                        "UPDATE author SET title = @title, first_name = @firstName, last_name = @lastName, organization = @organization, position = @position, " +
                        "department = @department, profile_html = @profileHtml, email = @email, country_id = @countryId, degree = @degree, speaker_title = @speakerTitle, " +
                        "author_type_id = @authorType, has_image = @hasImage, enabled = @enabled WHERE author_id = @id",
                        args);
                }

                // ContentId is taken from the saved author, so a URL built with author id 0 before
                // the insert ends up pointing at the new row.
                if (fixedUrl != null)
                {
                    fixedUrl.ContentId = author.Id;
                    ServiceFactory.CreateService<FixedUrlService>().SaveFixedUrl(fixedUrl);
                }

                // This is reached only after both saves have succeeded.
                scope.Complete();
            }
        }

        #endregion

        #region Comments

        /// <summary>
        /// The comment with its article; both null when there is no such comment.
        /// </summary>
        public ArticleCommentInformation GetArticleComment(int articleCommentId)
        {
            // The result object is always returned, never null; callers check Comment to tell
            // whether the comment was found.
            ArticleCommentInformation information = new ArticleCommentInformation();
            // CommentColumns has no FROM clause, so it is added here with the same alias c that
            // ReadComment's columns assume.
            information.Comment = DataAccess.QuerySingle(CommentColumns + " FROM article_comment c WHERE c.article_comment_id = @articleCommentId", new { articleCommentId }, ReadComment);
            // The article is looked up only when the comment exists. A comment whose article is
            // gone gets Article null.
            if (information.Comment != null)
            {
                information.Article = GetArticle(information.Comment.ArticleId);
            }

            return information;
        }

        /// <summary>
        /// The article's comments, newest first, from row startRow to row endRow (from 1), made between the dates when they are given,
        /// with the count of all.
        /// </summary>
        public ArticleCommentInformationCollection GetArticleComments(int articleId, int startRow, int endRow, DateTime? startDate, DateTime? endDate)
        {
            // Null dates switch off their bounds. The end bound is the start of the next day,
            // exclusive, so an end date at midnight still includes that whole day. Newest comments
            // come first, with the id breaking ties.
            return QueryComments(
                "WHERE c.article_id = @articleId AND (@startDate::timestamp IS NULL OR c.created >= @startDate) AND (@endDate::timestamp IS NULL OR c.created < @endDate + interval '1 day') " +
                "ORDER BY c.created DESC, c.article_comment_id DESC OFFSET @skip LIMIT @take",
                new { articleId, startDate, endDate, skip = Math.Max(startRow - 1, 0), take = Math.Max(endRow - startRow + 1, 0) });
        }

        /// <summary>
        /// The comments made between the dates (the whole end day), newest first.
        /// </summary>
        public ArticleCommentInformationCollection GetArticleCommentByDate(DateTime startDate, DateTime endDate)
        {
            // No article filter and no paging apply, so this reads every comment of every article
            // in the range; TotalCount then equals the count of rows.
            return QueryComments(
                "WHERE c.created >= @startDate AND c.created < @endDate + interval '1 day' ORDER BY c.created DESC, c.article_comment_id DESC",
                new { startDate, endDate });
        }

        /// <summary>
        /// New comments are inserted with all fields; later saves change only the text and the
        /// enabled flag.
        /// </summary>
        public void SaveArticleComment(ArticleComment comment)
        {
            // The same parameter object serves both branches, so the update's unused fields are
            // simply ignored.
            object args = new { id = comment.Id, articleId = comment.ArticleId, userId = comment.UserId, text = comment.Comment, email = comment.Email, nickname = comment.Nickname, enabled = comment.Enabled };
            if (comment.Id == 0)
            {
                comment.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO article_comment (article_id, user_id, comment, email, nickname, enabled) VALUES (@articleId, @userId, @text, @email, @nickname, @enabled) " +
                    "RETURNING article_comment_id",
                    args);
            }
            else
            {
                // Article, user, e-mail, nickname and created date stay as they were first saved.
                DataAccess.Execute("UPDATE article_comment SET comment = @text, enabled = @enabled WHERE article_comment_id = @id", args);
            }
        }

        /// <summary>
        /// This deletes the one row by its id; deleting a comment that does not exist affects
        /// nothing.
        /// </summary>
        public void DeleteArticleComment(int articleCommentId)
        {
            DataAccess.Execute("DELETE FROM article_comment WHERE article_comment_id = @articleCommentId", new { articleCommentId });
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// The site's custom properties by name.
        /// </summary>
        public CustomPropertyCollection GetCustomProperties(int siteId)
        {
            // All of the site's properties are returned, whether enabled or not.
            return QueryCustomProperties("WHERE site_id = @siteId ORDER BY property_name", new { siteId });
        }

        /// <summary>
        /// The custom properties of the ids, in the ids' order.
        /// </summary>
        public CustomPropertyCollection GetCustomProperties(List<int> customPropertyIds)
        {
            // ANY with the id array fetches all of them in one query, in whatever order the
            // database returns them.
            CustomPropertyCollection found = QueryCustomProperties("WHERE custom_property_id = ANY(@ids)", new { ids = customPropertyIds.ToArray() });
            // A new collection is built so that its order follows the caller's list, not the
            // query's.
            CustomPropertyCollection properties = new CustomPropertyCollection();
            // Each requested id is mapped to its property and missing ones are dropped. Ids [5, 3,
            // 9], with 9 not found, give properties 5 then 3; an id listed twice appears twice.
            properties.AddRange(customPropertyIds.Select(id => found.FirstOrDefault(p => p.Id == id)).Where(p => p != null));
            return properties;
        }

        /// <summary>
        /// The custom property, or null.
        /// </summary>
        public CustomProperty GetCustomProperty(int customPropertyId)
        {
            // Returns the single property for that id, or null when the query finds none.
            return QueryCustomProperties("WHERE custom_property_id = @customPropertyId", new { customPropertyId }).FirstOrDefault();
        }

        /// <summary>
        /// The article's custom property values.
        /// </summary>
        public ArticleCustomPropertyCollection GetArticleCustomProperties(int articleId)
        {
            // Values come back with no ORDER BY, so callers must not depend on their order.
            ArticleCustomPropertyCollection properties = new ArticleCustomPropertyCollection();
            properties.AddRange(DataAccess.Query(
                "SELECT article_custom_property_id, article_id, custom_property_id, custom_property_value FROM article_custom_property WHERE article_id = @articleId",
                new { articleId },
                r => new ArticleCustomProperty
                {
                    Id = r.Get<int>("article_custom_property_id"),
                    ArticleId = r.Get<int>("article_id"),
                    CustomPropertyId = r.Get<int>("custom_property_id"),
                    CustomPropertyValue = r.Get<string>("custom_property_value")
                }));
            return properties;
        }

        #endregion

        #region Review types

        /// <summary>
        /// The site's review types of the article type.
        /// </summary>
        public ReviewTypeCollection GetReviewTypeBySiteIdArticleType(int siteId, ArticleType articleType)
        {
            // A null article type becomes id 0. No type is expected to have that id, so the query
            // finds no rows and the result is empty.
            ReviewTypeCollection reviewTypes = new ReviewTypeCollection();
            reviewTypes.AddRange(DataAccess.Query(
                ReviewTypeColumns + " WHERE site_id = @siteId AND article_type_id = @articleTypeId ORDER BY review_type_name",
                new { siteId, articleTypeId = articleType == null ? 0 : articleType.Id },
                ReadReviewType));
            return reviewTypes;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// All article list overloads share this query. Every filter that is passed as null is
        /// switched off in SQL by the IS NULL test on its cast parameter.
        /// </summary>
        private ArticleCollection QueryArticles(int siteId, int? articleTypeId, bool isArticleTemplate, string articleTitle, DateTime? startDate, DateTime? endDate,
            int? featuredIdentifier, int? authorId, int pageIndex, int pageSize, bool? enabled, bool? published, bool deleted, string sortColumn, string sortDirection)
        {
            // orderBy only ever holds a column from the ArticleSortColumns table or the fallback,
            // never the caller's text.
            string orderBy;
            // The lookup ignores case, so "Title", "title" and "TITLE" all sort by
            // a.article_title. Any name not in the table falls through to the default.
            if (string.IsNullOrEmpty(sortColumn) || !ArticleSortColumns.TryGetValue(sortColumn, out orderBy))
            {
                // When the sort name is missing or unknown, the list sorts by last modified.
                orderBy = "a.modified";
            }

            // Only "asc" in any case sorts upward. null, empty or any other text sorts downward.
            string direction = string.Equals(sortDirection, "asc", StringComparison.OrdinalIgnoreCase) ? " ASC" : " DESC";
            // TotalCount starts at 0 and is overwritten only by rows that come back, so an empty
            // result reports 0.
            ArticleCollection articles = new ArticleCollection { TotalCount = 0 };
            // The window count is taken before OFFSET and LIMIT, so every row carries the full
            // match count. The featured filter matches any shared bit: an article with identifier
            // 6 matches filter 5, because 6 & 5 = 4. Page 3 of 20 gives skip 40, rows 41 to 60,
            // and article_id in the same direction breaks sort ties.
            articles.AddRange(DataAccess.Query(
                ArticleColumns + ", COUNT(*) OVER () AS total_count FROM article a WHERE a.site_id = @siteId AND a.is_article_template = @isArticleTemplate " +
                "AND a.deleted = @deleted AND (@articleTypeId::integer IS NULL OR a.article_type_id = @articleTypeId) " +
                "AND (@title::text IS NULL OR a.article_title ILIKE '%' || @title || '%') " +
                "AND (@startDate::timestamp IS NULL OR a.date_published >= @startDate) AND (@endDate::timestamp IS NULL OR a.date_published < @endDate + interval '1 day') " +
                "AND (@featured::integer IS NULL OR a.featured_identifier & @featured <> 0) " +
                "AND (@authorId::integer IS NULL OR EXISTS (SELECT 1 FROM article_author aa WHERE aa.article_id = a.article_id AND aa.author_id = @authorId)) " +
                "AND (@enabled::boolean IS NULL OR a.enabled = @enabled) AND (@published::boolean IS NULL OR a.published = @published) " +
                "ORDER BY " + orderBy + direction + ", a.article_id" + direction + " OFFSET @skip LIMIT @take",
                new
                {
                    siteId,
                    isArticleTemplate,
                    deleted,
                    articleTypeId,
                    title = articleTitle,
                    startDate,
                    endDate,
                    featured = featuredIdentifier,
                    authorId,
                    enabled,
                    published,
                    skip = Math.Max(pageIndex - 1, 0) * pageSize,
                    take = pageSize
                },
                r =>
                {
                    // Every row carries the same value, so the last one read leaves the right
                    // total. A page past the last row returns no rows and leaves 0.
                    articles.TotalCount = (int)r.Get<long>("total_count");
                    return ReadArticle(r);
                }));
            return articles;
        }

        /// <summary>
        /// Makes the article's author links exactly the given authors, ordered by their place in
        /// the list.
        /// </summary>
        private void SaveArticleAuthors(int articleId, AuthorCollection authors)
        {
            // The ids are taken once so that the delete and the inserts use the same list.
            int[] authorIds = authors.Select(a => a.Id).ToArray();
            // Links whose author is not in the list are removed. With an empty array, ANY is false
            // for every row, so all of the article's links are removed.
            DataAccess.Execute("DELETE FROM article_author WHERE article_id = @articleId AND NOT author_id = ANY(@authorIds)", new { articleId, authorIds });
            // Each author is upserted with its 1-based position. Existing links keep their id,
            // verification and gift card, and only their order changes.
            for (int i = 0; i < authorIds.Length; i++)
            {
                DataAccess.Execute(
                    "INSERT INTO article_author (article_id, author_id, sort_order) VALUES (@articleId, @authorId, @sortOrder) " +
                    "ON CONFLICT (article_id, author_id) DO UPDATE SET sort_order = EXCLUDED.sort_order",
                    new { articleId, authorId = authorIds[i], sortOrder = i + 1 });
            }
        }

        /// <summary>
        /// A null settings list writes nothing. Settings not in the list are kept, because nothing
        /// here deletes.
        /// </summary>
        private void SaveArticleSettings(int articleId, ArticleSettingCollection articleSettings)
        {
            // Setting Ids written back from the inserts let the caller save the same objects again
            // as updates.
            foreach (ArticleSetting setting in articleSettings ?? new ArticleSettingCollection())
            {
                object args = new { id = setting.Id, articleId, name = setting.ArticleSettingName, value = setting.ArticleSettingValue, enabled = setting.Enabled };
                // Id 0 inserts; the name is written only on insert.
                if (setting.Id == 0)
                {
                    setting.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO article_setting (template_article_id, article_setting_name, article_setting_value, enabled) VALUES (@articleId, @name, @value, @enabled) " +
                        "RETURNING article_setting_id",
                        args);
                }
                else
                {
                    // Updates change only value and enabled, so a setting's name is fixed after
                    // creation.
                    DataAccess.Execute("UPDATE article_setting SET article_setting_value = @value, enabled = @enabled WHERE article_setting_id = @id", args);
                }
            }
        }

        /// <summary>
        /// Makes the article its type's default article, or, when it was and is no longer, leaves the type without one.
        /// </summary>
        private void SaveDefaultArticle(Article article, bool isDefaultArticle)
        {
            // Reads the type's current default so the article can tell whether it is the one being
            // cleared.
            ArticleTypeParameter parameter = GetArticleTypeParameter(article.TypeId, ParameterType.ArticleTypeSettingsIsDefaultArticle);
            // The id is formatted with the invariant culture, the same way it is compared and
            // stored, so "42" matches the stored text exactly.
            string articleId = article.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // There are three cases. Making the article default writes its id, replacing any other
            // article as the default. Un-defaulting the current default writes an empty value.
            // Anything else writes nothing. For article 42: a stored value of "42" with the flag
            // off becomes "", while "17" with the flag off is left as it is.
            if (isDefaultArticle || (parameter != null && parameter.Value == articleId))
            {
                // A one-item collection lets the upsert in SaveArticleTypeParameters do the write
                // inside the caller's scope.
                ArticleTypeParameterCollection parameters = new ArticleTypeParameterCollection();
                parameters.Add(new ArticleTypeParameter
                {
                    ArticleTypeId = article.TypeId,
                    ParameterType = ParameterType.ArticleTypeSettingsIsDefaultArticle,
                    Value = isDefaultArticle ? articleId : string.Empty,
                    Enabled = true
                });
                // The parameter is upserted on (type, kind), so there is never more than one
                // default row for a type.
                SaveArticleTypeParameters(parameters);
            }
        }

        /// <summary>
        /// Adds the content item's tag link when it has none, and makes its tags those of the list: the others go, the new ones are added.
        /// </summary>
        private static void SaveTags(TagInformation tagInformation)
        {
            // The content record groups the item's tags; its id is stored on each new tag below.
            ContentTag content = tagInformation.Content;
            // The upsert on (content type, content id) gives one content_tag row per item, and
            // RETURNING gives its id whether it was inserted or found. Only the enabled flag is
            // updated on a repeat save.
            content.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO content_tag (site_id, content_type_id, content_id, enabled) VALUES (@siteId, @contentType, @contentId, @enabled) " +
                "ON CONFLICT (content_type_id, content_id) DO UPDATE SET enabled = EXCLUDED.enabled RETURNING content_tag_id",
                new { siteId = content.SiteId, contentType = (int)content.ContentType, contentId = content.ContentId, enabled = content.Enabled });
            // Tags that already exist (Id above 0) and are missing from the list are deleted. When
            // the list has no existing tags, the empty array matches nothing, so every old tag of
            // the item goes.
            DataAccess.Execute(
                "DELETE FROM tag WHERE content_tag_id = @contentTagId AND NOT tag_id = ANY(@tagIds)",
                new { contentTagId = content.Id, tagIds = tagInformation.Tags.Where(t => t.Id > 0).Select(t => t.Id).ToArray() });
            // Only tags with Id 0 are inserted. Existing tags in the list are kept as they are,
            // not updated.
            foreach (Tag tag in tagInformation.Tags.Where(t => t.Id == 0))
            {
                tag.ContentTagId = content.Id;
                // A UserId of 0 or less is stored as NULL rather than as a user id.
                tag.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO tag (content_tag_id, tag_name, is_public_user, user_id, enabled) VALUES (@contentTagId, @name, @isPublicUser, @userId, @enabled) RETURNING tag_id",
                    new { contentTagId = content.Id, name = tag.TagName, isPublicUser = tag.IsPublicUser, userId = tag.UserId > 0 ? (int?)tag.UserId : null, enabled = tag.Enabled });
            }
        }

        /// <summary>
        /// The where text is placed straight into the SQL, and every caller passes a fixed string;
        /// values go only through args. Results are always sorted by type name.
        /// </summary>
        private ArticleTypeCollection QueryArticleTypes(string where, object args)
        {
            ArticleTypeCollection types = new ArticleTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT article_type_id, site_id, article_type, content_based, enabled FROM article_type " + where + " ORDER BY article_type",
                args,
                r => new ArticleType
                {
                    Id = r.Get<int>("article_type_id"),
                    SiteId = r.Get<int>("site_id"),
                    ArticleTypeName = r.Get<string>("article_type"),
                    ContentBased = r.Get<bool>("content_based"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return types;
        }

        /// <summary>
        /// As with types, the where text is a fixed fragment from the callers. Rows come back in
        /// creation order.
        /// </summary>
        private ArticleTypeTemplateCollection QueryArticleTypeTemplates(string where, object args)
        {
            ArticleTypeTemplateCollection templates = new ArticleTypeTemplateCollection();
            templates.AddRange(DataAccess.Query(
                "SELECT article_type_template_id, site_id, article_type_id, template_id, page_id, enabled FROM article_type_template " + where +
                " ORDER BY article_type_template_id",
                args,
                r => new ArticleTypeTemplate
                {
                    // page_id may be NULL, so it is read as a nullable int.
                    Id = r.Get<int>("article_type_template_id"),
                    SiteId = r.Get<int>("site_id"),
                    ArticleTypeId = r.Get<int>("article_type_id"),
                    TemplateId = r.Get<int>("template_id"),
                    PageId = r.Get<int?>("page_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return templates;
        }

        /// <summary>
        /// fromWhere must begin with a FROM clause using alias au, or, for the paged call, with the
        /// window count column followed by one.
        /// </summary>
        private AuthorCollection QueryAuthors(string fromWhere, object args)
        {
            AuthorCollection authors = new AuthorCollection { TotalCount = 0 };
            // Only the paged query selects total_count, so its presence in the text decides
            // whether the count comes from the rows or from the list.
            bool counted = fromWhere.Contains("total_count");
            authors.AddRange(DataAccess.Query(AuthorColumns + " " + fromWhere, args, r =>
            {
                // Reading total_count on a query that did not select it would fail, which is why
                // the flag guards this read.
                if (counted)
                {
                    authors.TotalCount = (int)r.Get<long>("total_count");
                }

                return new Author
                {
                    Id = r.Get<int>("author_id"),
                    SiteId = r.Get<int>("site_id"),
                    Title = r.Get<string>("title"),
                    FirstName = r.Get<string>("first_name"),
                    LastName = r.Get<string>("last_name"),
                    Organization = r.Get<string>("organization"),
                    Position = r.Get<string>("position"),
                    Department = r.Get<string>("department"),
                    ProfileHtml = r.Get<string>("profile_html"),
                    Email = r.Get<string>("email"),
                    CountryId = r.Get<int?>("country_id"),
                    Degree = r.Get<string>("degree"),
                    SpeakerTitle = r.Get<string>("speaker_title"),
                    AuthorType = (AuthorType)r.Get<int>("author_type_id"),
                    HasImage = r.Get<bool>("has_image"),
                    Enabled = r.Get<bool>("enabled")
                };
            }));
            // Unpaged queries load every row, so their count is the total.
            if (!counted)
            {
                authors.TotalCount = authors.Count;
            }

            return authors;
        }

        /// <summary>
        /// Every comment list selects the window count, so TotalCount is the count before paging.
        /// An empty result leaves 0.
        /// </summary>
        private ArticleCommentInformationCollection QueryComments(string where, object args)
        {
            // TotalCount starts at 0 and stays there when no rows come back.
            ArticleCommentInformationCollection comments = new ArticleCommentInformationCollection { TotalCount = 0 };
            comments.AddRange(DataAccess.Query(
                CommentColumns + ", COUNT(*) OVER () AS total_count FROM article_comment c " + where,
                args,
                r =>
                {
                    // The value is the same on every row; the last one read sets the total.
                    comments.TotalCount = (int)r.Get<long>("total_count");
                    return new ArticleCommentInformation { Comment = ReadComment(r) };
                }));
            // Each comment's article is fetched with a separate query after all the rows are read,
            // so a page of n comments costs n further queries.
            foreach (ArticleCommentInformation comment in comments)
            {
                comment.Article = GetArticle(comment.Comment.ArticleId);
            }

            return comments;
        }

        /// <summary>
        /// The where text comes from the callers and may carry its own ORDER BY; without one, rows
        /// come in no set order.
        /// </summary>
        private CustomPropertyCollection QueryCustomProperties(string where, object args)
        {
            CustomPropertyCollection properties = new CustomPropertyCollection();
            properties.AddRange(DataAccess.Query(
                "SELECT custom_property_id, site_id, property_name, property_data_type, is_nullable, enabled FROM custom_property " + where,
                args,
                r => new CustomProperty
                {
                    Id = r.Get<int>("custom_property_id"),
                    SiteId = r.Get<int>("site_id"),
                    PropertyName = r.Get<string>("property_name"),
                    PropertyDataType = r.Get<string>("property_data_type"),
                    IsNullable = r.Get<bool>("is_nullable"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return properties;
        }

        /// <summary>
        /// Maps one row selected with ArticleColumns. The names here must match that list.
        /// </summary>
        private static Article ReadArticle(IDataRecord record)
        {
            // A NULL thumbnail is turned into an empty string so that callers can test it without
            // a null check. The nullable columns (external URL, template, start and end dates)
            // stay nullable, and the flag words are read as 64-bit values.
            return new Article
            {
                Id = record.Get<int>("article_id"),
                SiteId = record.Get<int>("site_id"),
                TypeId = record.Get<int>("article_type_id"),
                Title = record.Get<string>("article_title"),
                SubTitle = record.Get<string>("sub_title"),
                ShortTitle = record.Get<string>("short_title"),
                Summary = record.Get<string>("summary"),
                ThumbnailImageCode = record.Get<string>("thumbnail_image_code") ?? string.Empty,
                IsExternal = record.Get<bool>("is_external"),
                ExternalUrlId = record.Get<int?>("external_url_id"),
                OpenInNewWindow = record.Get<bool>("open_in_new_window"),
                IsArticleTemplate = record.Get<bool>("is_article_template"),
                ArticleTemplateId = record.Get<int?>("article_template_id"),
                Published = record.Get<bool>("published"),
                Enabled = record.Get<bool>("enabled"),
                Deleted = record.Get<bool>("deleted"),
                DatePublished = record.Get<DateTime>("date_published"),
                StartDate = record.Get<DateTime?>("start_date"),
                EndDate = record.Get<DateTime?>("end_date"),
                FeaturedIdentifier = record.Get<int>("featured_identifier"),
                ExcludeFromSearch = record.Get<bool>("exclude_from_search"),
                SearchContentModified = record.Get<bool>("search_content_modified"),
                Flag1 = record.Get<long>("flag1"),
                Flag2 = record.Get<long>("flag2"),
                Flag3 = record.Get<long>("flag3"),
                Flag4 = record.Get<long>("flag4"),
                Created = record.Get<DateTime>("created"),
                Modified = record.Get<DateTime>("modified")
            };
        }

        /// <summary>
        /// Maps a parameter row; the stored integer is cast straight to ParameterType without
        /// checking that it is a defined value.
        /// </summary>
        private static ArticleTypeParameter ReadArticleTypeParameter(IDataRecord record)
        {
            // Value is read as stored, so an empty string (a cleared default article) stays empty,
            // not null.
            return new ArticleTypeParameter
            {
                Id = record.Get<int>("article_type_parameter_id"),
                ArticleTypeId = record.Get<int>("article_type_id"),
                ParameterType = (ParameterType)record.Get<int>("parameter_type_id"),
                Value = record.Get<string>("parameter_value"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// A NULL user id stays null on the comment.
        /// </summary>
        private static ArticleComment ReadComment(IDataRecord record)
        {
            return new ArticleComment
            {
                Id = record.Get<int>("article_comment_id"),
                ArticleId = record.Get<int>("article_id"),
                UserId = record.Get<int?>("user_id"),
                Comment = record.Get<string>("comment"),
                Email = record.Get<string>("email"),
                Nickname = record.Get<string>("nickname"),
                Enabled = record.Get<bool>("enabled"),
                Created = record.Get<DateTime>("created")
            };
        }

        /// <summary>
        /// Maps a row selected with ReviewTypeColumns. A NULL template becomes 0, which
        /// SaveReviewType later looks up and stores as NULL again.
        /// </summary>
        private static ReviewType ReadReviewType(IDataRecord record)
        {
            // Text columns other than the template one are copied as they are, nulls included.
            return new ReviewType
            {
                Id = record.Get<int>("review_type_id"),
                SiteId = record.Get<int>("site_id"),
                ArticleTypeId = record.Get<int>("article_type_id"),
                ArticleTypeTemplateId = record.Get<int?>("article_type_template_id") ?? 0,
                Name = record.Get<string>("review_type_name"),
                Enabled = record.Get<bool>("enabled"),
                Title = record.Get<string>("title"),
                Description = record.Get<string>("description"),
                SortOrder = record.Get<int>("sort_order"),
                HasImage = record.Get<bool>("has_image"),
                ReviewTrackingEmails = record.Get<string>("review_tracking_emails"),
                ConfirmationEmailTemplate = record.Get<string>("confirmation_email_template"),
                PublishedEmailTemplate = record.Get<string>("published_email_template")
            };
        }

        #endregion

        /// <summary>
        /// The article type's parameter of the type (a ParameterType value), or null.
        /// </summary>
        public ArticleTypeParameter GetArticleTypeParameter(int articleTypeId, int parameterTypeId)
        {
            // The integer is cast to the enum and the typed overload is called, so both return the
            // same row.
            return GetArticleTypeParameter(articleTypeId, (ParameterType)parameterTypeId);
        }

        /// <summary>
        /// Saves the property; false (and nothing saved) when another property of the site has its name.
        /// </summary>
        public bool SaveCustomProperty(CustomProperty customProperty)
        {
            // The entity itself is the parameter object, so @PropertyName, @SiteId and the others
            // bind to its properties by name.
            try
            {
                // An Id above 0 updates. Only the name and the enabled flag change, so data type
                // and nullability are fixed once the property exists.
                if (customProperty.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE custom_property SET property_name = @PropertyName, enabled = @Enabled WHERE custom_property_id = @Id", customProperty);
                }
                else
                {
                    // An Id of 0 or below inserts, and the new key is written back onto the
                    // entity.
                    customProperty.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO custom_property (site_id, property_name, property_data_type, is_nullable, enabled) " +
                        "VALUES (@SiteId, @PropertyName, @PropertyDataType, @IsNullable, @Enabled) RETURNING custom_property_id",
                        customProperty);
                }
            }
            catch (Data.ConstraintException)
            {
                // Only Data.ConstraintException becomes false; any other exception still
                // propagates to the caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the property row is deleted here; this method sends no delete for its
        /// article_custom_property values.
        /// </summary>
        public void DeleteCustomProperty(int customPropertyId)
        {
            DataAccess.Execute("DELETE FROM custom_property WHERE custom_property_id = @customPropertyId", new { customPropertyId });
        }

        /// <summary>
        /// Copies the article as a template of the article type; returns the copy.
        /// </summary>
        public Article CloneArticle(int articleId, int articleTypeId)
        {
            // The copy takes only the site, title, enabled flag and publish date, and it always
            // becomes a template of the given type. Sections, authors, settings and custom
            // properties are not copied, and the other columns take their defaults.
            int cloneId = (int)DataAccess.ExecuteScalar(
                "INSERT INTO article (site_id, article_type_id, article_title, is_article_template, enabled, date_published) " +
                "SELECT site_id, @articleTypeId, article_title, TRUE, enabled, date_published FROM article WHERE article_id = @articleId RETURNING article_id",
                new { articleId, articleTypeId });
            // The copy is read back so that the result has the database's defaults and timestamps,
            // not just the copied columns.
            return GetArticle(cloneId);
        }

        /// <summary>
        /// At most count of the site's articles (not deleted) whose titles start with the text, by title.
        /// </summary>
        public ArticleCollection GetFilteredArticles(int siteId, string text, int count)
        {
            // Matches by title prefix in any case. A null text makes the pattern NULL, so nothing
            // matches, and % or _ in the text act as ILIKE wildcards.
            ArticleCollection articles = new ArticleCollection();
            articles.AddRange(DataAccess.Query(
                ArticleColumns + " FROM article a WHERE a.site_id = @siteId AND NOT a.deleted AND a.article_title ILIKE @text || '%' ORDER BY a.article_title LIMIT @count",
                new { siteId, text, count },
                ReadArticle));
            // Count is at most count, and TotalCount reports the number returned, not the number
            // of matches.
            articles.TotalCount = articles.Count;
            return articles;
        }

        /// <summary>
        /// The article's sections in their order.
        /// </summary>
        public ArticleSectionCollection GetArticleSections(int articleId)
        {
            // Only titles and order are read here; use GetArticleConfigurationEntity when the
            // resources are needed.
            ArticleSectionCollection sections = new ArticleSectionCollection();
            sections.AddRange(DataAccess.Query(
                "SELECT article_section_id, article_id, section_title, sort_order FROM article_section WHERE article_id = @articleId ORDER BY sort_order, article_section_id",
                new { articleId },
                ReadArticleSection));
            return sections;
        }

        #region Reviews

        /// <summary>
        /// The column list already ends with FROM review_type, so every query that uses it appends
        /// only WHERE and ORDER BY.
        /// </summary>
        private const string ReviewTypeColumns =
            "SELECT review_type_id, site_id, article_type_id, article_type_template_id, review_type_name, title, description, sort_order, has_image, " +
            "review_tracking_emails, confirmation_email_template, published_email_template, enabled FROM review_type";

        /// <summary>
        /// This also includes its FROM clause; QueryArticleAuthors and GetArticleAuthor append the
        /// WHERE.
        /// </summary>
        private const string ArticleAuthorColumns = "SELECT article_author_id, article_id, author_id, verified, gift_card_id FROM article_author";

        /// <summary>
        /// QuerySingle returns null when no row has the id.
        /// </summary>
        public ReviewType GetReviewType(int reviewTypeId)
        {
            return DataAccess.QuerySingle(ReviewTypeColumns + " WHERE review_type_id = @reviewTypeId", new { reviewTypeId }, ReadReviewType);
        }

        /// <summary>
        /// Same row as GetReviewType(int); there is no difference between the two calls.
        /// </summary>
        public ReviewType GetReviewTypeByReviewTypeId(int reviewTypeId)
        {
            return GetReviewType(reviewTypeId);
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's review types by sort order and name, with the count of all in TotalCount.
        /// </summary>
        public ReviewTypeCollection GetReviewType(int siteId, int pageSize, int pageIndex)
        {
            // Page 1 and anything below it give skip 0. Page 3 of 10 gives skip 20, rows 21 to 30,
            // and the id breaks ties between equal orders and names.
            ReviewTypeCollection reviewTypes = new ReviewTypeCollection();
            reviewTypes.AddRange(DataAccess.Query(
                ReviewTypeColumns + " WHERE site_id = @siteId ORDER BY sort_order, review_type_name, review_type_id OFFSET @skip LIMIT @pageSize",
                new { siteId, pageSize, skip = (Math.Max(pageIndex, 1) - 1) * pageSize },
                ReadReviewType));
            // The total comes from a separate count query, so it is right even for a page past the
            // end. count(*) returns a 64-bit value, which Convert turns into an int.
            reviewTypes.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM review_type WHERE site_id = @siteId", new { siteId }), CultureInfo.InvariantCulture);
            return reviewTypes;
        }

        /// <summary>
        /// The site's review types whose reviews are articles of the type.
        /// </summary>
        public ReviewTypeCollection GetReviewTypeBySiteIdArticleTypeId(int siteId, int articleTypeId)
        {
            // Like GetReviewTypeBySiteIdArticleType, but it takes the id directly and sorts by
            // sort order first.
            ReviewTypeCollection reviewTypes = new ReviewTypeCollection();
            reviewTypes.AddRange(DataAccess.Query(
                ReviewTypeColumns + " WHERE site_id = @siteId AND article_type_id = @articleTypeId ORDER BY sort_order, review_type_name",
                new { siteId, articleTypeId },
                ReadReviewType));
            return reviewTypes;
        }

        /// <summary>
        /// Adds (Id 0) or updates the review type; its article type is that of its article type template.
        /// </summary>
        public void SaveReviewType(ReviewType reviewType)
        {
            // The template decides the article type: the template's type overwrites whatever
            // ArticleTypeId the caller set.
            ArticleTypeTemplate template = GetArticleTypeTemplate(reviewType.ArticleTypeTemplateId);
            // When no template is found (for example id 0), the caller's ArticleTypeId is kept and
            // the template column is stored as NULL.
            if (template != null)
            {
                reviewType.ArticleTypeId = template.ArticleTypeId;
            }

            // A null title is stored as an empty string; the other text fields keep their nulls.
            object args = new
            {
                id = reviewType.Id,
                siteId = reviewType.SiteId,
                articleTypeId = reviewType.ArticleTypeId,
                templateId = template == null ? (int?)null : template.Id,
                name = reviewType.Name,
                title = reviewType.Title ?? string.Empty,
                description = reviewType.Description,
                sortOrder = reviewType.SortOrder,
                hasImage = reviewType.HasImage,
                trackingEmails = reviewType.ReviewTrackingEmails,
                confirmation = reviewType.ConfirmationEmailTemplate,
                published = reviewType.PublishedEmailTemplate,
                enabled = reviewType.Enabled
            };
            // Id 0 inserts and stores the generated key on the entity.
            if (reviewType.Id == 0)
            {
                reviewType.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO review_type (site_id, article_type_id, article_type_template_id, review_type_name, title, description, sort_order, has_image, " +
                    "review_tracking_emails, confirmation_email_template, published_email_template, enabled) VALUES (@siteId, @articleTypeId, @templateId, @name, " +
                    "@title, @description, @sortOrder, @hasImage, @trackingEmails, @confirmation, @published, @enabled) RETURNING review_type_id",
                    args);
            }
            else
            {
                // Updates rewrite everything except the site, so a review type never changes site.
                DataAccess.Execute(
                    "UPDATE review_type SET article_type_id = @articleTypeId, article_type_template_id = @templateId, review_type_name = @name, title = @title, " +
                    "description = @description, sort_order = @sortOrder, has_image = @hasImage, review_tracking_emails = @trackingEmails, " +
                    "confirmation_email_template = @confirmation, published_email_template = @published, enabled = @enabled WHERE review_type_id = @id",
                    args);
            }
        }

        /// <summary>
        /// The article type template, or null.
        /// </summary>
        public ArticleTypeTemplate GetArticleTypeTemplate(int articleTypeTemplateId)
        {
            // This looks the template up by its own row id, unlike the overload that takes a type
            // and a template article.
            return QueryArticleTypeTemplates("WHERE article_type_template_id = @articleTypeTemplateId", new { articleTypeTemplateId }).FirstOrDefault();
        }

        /// <summary>
        /// The article's links with its authors, in their order.
        /// </summary>
        public ArticleAuthorCollection GetArticleAuthors(int articleId)
        {
            // The order is the same as GetAuthorsByArticle, so the first link here belongs to the
            // first author there.
            return QueryArticleAuthors(" WHERE article_id = @articleId ORDER BY sort_order, article_author_id", new { articleId });
        }

        /// <summary>
        /// The author's links with articles.
        /// </summary>
        public ArticleAuthorCollection GetArticleAuthorsByAuthorId(int authorId)
        {
            // Links are in creation order across all of the author's articles.
            return QueryArticleAuthors(" WHERE author_id = @authorId ORDER BY article_author_id", new { authorId });
        }

        /// <summary>
        /// Saves the link's verification and gift card.
        /// </summary>
        public void SaveArticleAuthor(ArticleAuthor articleAuthor)
        {
            // Only verification and gift card change; the article, the author and the order stay
            // as they are.
            DataAccess.Execute(
                "UPDATE article_author SET verified = @verified, gift_card_id = @giftCardId WHERE article_author_id = @id",
                new { id = articleAuthor.Id, verified = articleAuthor.Verified, giftCardId = articleAuthor.GiftCardId });
        }

        /// <summary>
        /// The author of an article's link with it, or null.
        /// </summary>
        public Author GetAuthorByArticleAuthorId(int articleAuthorId)
        {
            // The join goes through the link, so a link whose author row is missing gives null.
            return QueryAuthors(
                "FROM author au JOIN article_author aa ON aa.author_id = au.author_id WHERE aa.article_author_id = @articleAuthorId",
                new { articleAuthorId }).FirstOrDefault();
        }

        /// <summary>
        /// Deletes the article (it goes to the deleted articles, unpublished and disabled).
        /// </summary>
        public void RemoveArticle(int articleId)
        {
            // Only the four fields that RemoveArticle(Article) writes are set, so a bare id is
            // enough and the row is not read first.
            RemoveArticle(new Article { Id = articleId, Deleted = true, Published = false, Enabled = false });
        }

        /// <summary>
        /// Changes only the title, stamps modified, and marks the article for re-indexing.
        /// </summary>
        public void UpdateArticleTitle(Article article)
        {
            // This writes the title even when it has not changed.
            DataAccess.Execute(
                "UPDATE article SET article_title = @title, modified = now() AT TIME ZONE 'utc', search_content_modified = TRUE WHERE article_id = @articleId",
                new { title = article.Title, articleId = article.Id });
        }

        /// <summary>
        /// A review as its editor edits it: the article, its rating custom properties (those of the Rating data type) and its
        /// other ones, its sections (title, text) and its associations; null when there is no such article.
        /// </summary>
        public ArticleInformation GetArticleInformation(int articleId)
        {
            // A missing article returns null before any other query runs, so callers never get a
            // partial result.
            Article article = GetArticle(articleId);
            if (article == null)
            {
                return null;
            }

            // Every list on the result starts empty and is filled below.
            ArticleInformation information = new ArticleInformation { Article = article };
            // Rating properties are recognised by their stored data type name, on any site. The
            // set lets each value be sorted with one lookup.
            HashSet<int> ratings = new HashSet<int>(DataAccess.Query(
                "SELECT custom_property_id FROM custom_property WHERE property_data_type = @rating",
                new { rating = EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.Rating) },
                r => r.Get<int>("custom_property_id")));
            // Each stored value goes to exactly one list: ratings if its property has the Rating
            // type, otherwise the general custom properties.
            foreach (ArticleCustomProperty property in GetArticleCustomProperties(articleId))
            {
                (ratings.Contains(property.CustomPropertyId) ? information.ArticleRatingReviewRatings : information.ArticleCustomProperties).Add(property);
            }

            // The article exists (checked above), so the configuration is not null here.
            ArticleConfiguration configuration = GetArticleConfigurationEntity(articleId);
            foreach (Section section in configuration.Sections)
            {
                // Each section becomes its title and the concatenated Text of its resources. A
                // section with null resources gives an empty string, not an error.
                information.ArticleMappingSectionResources.Add(
                    new Tuple<string, string>(section.Title, string.Concat((section.Resources ?? new List<Resource>()).Select(resource => resource.Text))));
            }

            // The article's associations from ContentService are added to the result.
            ContentService contentService = new ContentService();
            information.AssociatedContents.AddRange(contentService.GetContentToContentByContentTypes(article.SiteId, ContentType.Article, null, articleId));
            return information;
        }

        /// <summary>
        /// Saves a review as its editor changed it: the article, its custom properties (ratings and others), the text of each
        /// section whose text changed (by title), its associations and its authors' names and e-mail addresses.
        /// </summary>
        public void SaveArticleInformation(ArticleInformation articleInformation, AuthorCollection authors)
        {
            // The whole review is written in one scope. The nested scope in
            // SaveArticleConfigurationEntity joins it, so its section changes commit or roll back
            // with the rest.
            Article article = articleInformation.Article;
            // Complete at the end is the only commit point for everything below.
            using (TransactionScope scope = new TransactionScope())
            {
                // The article is saved first, so a new review has its id before its properties and
                // sections are written.
                SaveArticle(article);
                // Ratings and other properties go through the same upsert, so splitting them apart
                // in GetArticleInformation does not affect how they are stored.
                foreach (ArticleCustomProperty property in articleInformation.ArticleCustomProperties.Concat(articleInformation.ArticleRatingReviewRatings))
                {
                    DataAccess.Execute(
                        "INSERT INTO article_custom_property (article_id, custom_property_id, custom_property_value) VALUES (@articleId, @customPropertyId, @value) " +
                        "ON CONFLICT (article_id, custom_property_id) DO UPDATE SET custom_property_value = EXCLUDED.custom_property_value",
                        new { articleId = article.Id, customPropertyId = property.CustomPropertyId, value = property.CustomPropertyValue });
                }

                // The sections are read back so that only changed text is written, keeping the
                // other resources as they are.
                ArticleConfiguration configuration = GetArticleConfigurationEntity(article.Id);
                bool sectionsChanged = false;
                // Each entry is matched to a section by title. Entries with no section of that
                // title are ignored, so this method cannot add sections.
                foreach (Tuple<string, string> mapping in articleInformation.ArticleMappingSectionResources)
                {
                    // Titles are compared exactly, case included. With two sections of one title,
                    // only the first is ever updated.
                    Section section = configuration.Sections.FirstOrDefault(s => s.Title == mapping.Item1);
                    // The comparison uses the same concatenation as GetArticleInformation, so text
                    // the editor left alone compares equal and is not rewritten.
                    if (section != null && string.Concat(section.Resources.Select(resource => resource.Text)) != mapping.Item2)
                    {
                        // A changed section is replaced by one resource holding the new text; its
                        // earlier resources, and their types, are dropped.
                        section.Resources = new List<Resource> { new Resource { Text = mapping.Item2 } };
                        sectionsChanged = true;
                    }
                }

                // The sections are rewritten only when something changed. Saving them replaces
                // every section row and sets the search flag.
                if (sectionsChanged)
                {
                    SaveArticleConfigurationEntity(configuration);
                }

                ContentService contentService = new ContentService();
                // Each association is saved one by one through ContentService; associations
                // missing from the list are not removed.
                foreach (ContentToContent association in articleInformation.AssociatedContents)
                {
                    contentService.SaveContentToContent(association);
                }

                // Only name and e-mail are written for each author. The article's author links are
                // left as they are.
                foreach (Author author in authors)
                {
                    DataAccess.Execute(
                        "UPDATE author SET first_name = @firstName, last_name = @lastName, email = @email WHERE author_id = @id",
                        new { id = author.Id, firstName = author.FirstName, lastName = author.LastName, email = author.Email });
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Sends the review's author the confirmation e-mail of the review's type, which asks the author to verify the review.
        /// </summary>
        public void SendVerificationEmailToArticleAuthor(int articleId)
        {
            // The e-mail service finds the author and the template from the article id.
            new EmailService().SendEmailToReviewAuthor(articleId, ReviewEmailType.Confirmation);
        }

        /// <summary>
        /// The site's reviews (articles of the review types' article types, not deleted) that match the filters (null: any), rows
        /// startIndex (from 0) to endIndex (not included) sorted by the column (Created, Title, Id, Modified), with the count of
        /// all in TotalCount.
        /// </summary>
        public ReviewInformationCollection GetReviewInformation(int siteId, string sortColumn, int startIndex, int endIndex, DateTime? startDate, DateTime? endDate,
            string title, int? authorId, int? articleId)
        {
            // The sort is chosen from fixed cases, and the caller's text never reaches the SQL.
            // Names are case sensitive: "title" falls to the default.
            string order;
            switch (sortColumn)
            {
                case "Title":
                    order = "a.article_title, a.article_id";
                    break;
                case "Id":
                    order = "a.article_id DESC";
                    break;
                case "Modified":
                    order = "a.modified DESC, a.article_id DESC";
                    break;
                default:
                    // Created, an unknown name or null all sort newest first.
                    order = "a.created DESC, a.article_id DESC";
                    break;
            }

            // A review is any live, non-template article of an article type that one of the site's
            // review types uses. The same filter feeds both the page query and the count, so they
            // always agree.
            const string Where =
                " FROM article a WHERE a.site_id = @siteId AND NOT a.deleted AND NOT a.is_article_template " +
                "AND a.article_type_id IN (SELECT article_type_id FROM review_type WHERE site_id = @siteId) " +
                "AND (@startDate::timestamp IS NULL OR a.created >= @startDate::timestamp) AND (@endDate::timestamp IS NULL OR a.created < @endDate::timestamp + interval '1 day') " +
                "AND (@title::text IS NULL OR a.article_title ILIKE '%' || @title::text || '%') AND (@articleId::integer IS NULL OR a.article_id = @articleId::integer) " +
                "AND (@authorId::integer IS NULL OR EXISTS (SELECT 1 FROM article_author x WHERE x.article_id = a.article_id AND x.author_id = @authorId::integer))";
            // startIndex counts from 0 and endIndex is exclusive: 20 and 40 give skip 20 and count
            // 20. A reversed range gives count 0.
            var args = new { siteId, startDate, endDate, title, authorId, articleId, skip = Math.Max(startIndex, 0), count = Math.Max(endIndex - startIndex, 0) };

            ReviewInformationCollection reviews = new ReviewInformationCollection();
            ContentService contentService = new ContentService();
            // ToList reads every row of the page before the per-review author and parameter
            // queries run.
            foreach (Article article in DataAccess.Query(ArticleColumns + Where + " ORDER BY " + order + " OFFSET @skip LIMIT @count", args, ReadArticle).ToList())
            {
                reviews.Add(new ReviewInformation
                {
                    ReviewArticle = article,
                    ReviewAuthor = GetArticleAuthors(article.Id).FirstOrDefault(),
                    ReviewParameters = contentService.GetContentParameters(ContentType.Article, article.Id)
                });
            }

            // The count uses the same Where fragment and arguments, so it is independent of the
            // page. count(*) comes back as 64-bit and is converted to int.
            reviews.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*)" + Where, args), CultureInfo.InvariantCulture);
            return reviews;
        }

        /// <summary>
        /// The where text must start with a space or WHERE after the column list, as both callers
        /// pass it.
        /// </summary>
        private static ArticleAuthorCollection QueryArticleAuthors(string where, object args)
        {
            ArticleAuthorCollection articleAuthors = new ArticleAuthorCollection();
            articleAuthors.AddRange(DataAccess.Query(
                ArticleAuthorColumns + where,
                args,
                r => new ArticleAuthor
                {
                    Id = r.Get<int>("article_author_id"),
                    ArticleId = r.Get<int>("article_id"),
                    AuthorId = r.Get<int>("author_id"),
                    Verified = r.Get<bool>("verified"),
                    GiftCardId = r.Get<string>("gift_card_id")
                }));
            return articleAuthors;
        }

        #endregion

        /// <summary>
        /// Makes the product's article of a content based article type (Products): a new enabled, published article of the type,
        /// titled with the product's name, associated with the product as its content based article (setting ContentBasedArticle True).
        /// </summary>
        public Article SaveProductBaseArticle(int siteId, int articleTypeId, int productId)
        {
            // The product supplies the title and the site of the association.
            Product product = new ProductService().GetProduct(productId);
            // The new article is enabled, published, dated now and not a template; no template or
            // sections are attached.
            Article article = new Article { SiteId = siteId, TypeId = articleTypeId, Title = product.Name, Enabled = true, Published = true, DatePublished = DateTime.Now };
            // The article, its association and the association's setting commit together.
            using (TransactionScope scope = new TransactionScope())
            {
                // With Id 0 this inserts, so article.Id is set before the association refers to
                // it.
                this.SaveArticle(article);
                ContentService contentService = new ContentService();
                // The association points from the article to the product, so lookups start from
                // the article.
                ContentToContent association = new ContentToContent
                {
                    SiteId = siteId,
                    ContentType = ContentType.Article,
                    ContentId = article.Id,
                    AssociatedSiteId = product.SiteId,
                    AssociatedContentType = ContentType.Product,
                    AssociatedContentId = productId,
                    Enabled = true
                };
                contentService.SaveContentToContent(association);
                // The setting uses association.Id as it stands after SaveContentToContent. The
                // "True" value is what marks this association as the product's content based
                // article.
                contentService.SaveContentToContentSetting(new ContentToContentSetting { ContentToContentId = association.Id, SettingName = "ContentBasedArticle", SettingValue = "True", Enabled = true });
                scope.Complete();
            }

            return article;
        }

        #region Module instance settings

        /// <summary>
        /// The site's review types in their order.
        /// </summary>
        public ReviewTypeCollection GetReviewTypeBySiteId(int siteId)
        {
            // This is the same order as the paged GetReviewType, without paging.
            ReviewTypeCollection reviewTypes = new ReviewTypeCollection();
            reviewTypes.AddRange(DataAccess.Query(ReviewTypeColumns + " WHERE site_id = @siteId ORDER BY sort_order, review_type_name, review_type_id", new { siteId }, ReadReviewType));
            return reviewTypes;
        }

        /// <summary>
        /// The sections of the template articles whose articles the page shows (their article type templates' page), in their order.
        /// </summary>
        public ArticleSectionCollection GetArticleTemplateSections(int pageId)
        {
            // A template's sections appear only when its article type template is enabled and uses
            // the page. The template row id groups them, and sort order orders them within each
            // template.
            ArticleSectionCollection sections = new ArticleSectionCollection();
            sections.AddRange(DataAccess.Query(
                "SELECT s.article_section_id, s.article_id, s.section_title, s.sort_order FROM article_section s " +
                "JOIN article_type_template t ON t.template_id = s.article_id WHERE t.page_id = @pageId AND t.enabled " +
                "ORDER BY t.article_type_template_id, s.sort_order, s.article_section_id",
                new { pageId },
                ReadArticleSection));
            return sections;
        }

        /// <summary>
        /// Only the columns that the section list queries select are read; resources are not
        /// included.
        /// </summary>
        private static ArticleSection ReadArticleSection(IDataRecord r)
        {
            return new ArticleSection
            {
                Id = r.Get<int>("article_section_id"),
                ArticleId = r.Get<int>("article_id"),
                SectionTitle = r.Get<string>("section_title"),
                SortOrder = r.Get<int>("sort_order")
            };
        }

        #endregion

        #region Autocompletes and pickers

        /// <summary>
        /// Articles of another site (targetSiteId) cross-posted to the site: those whose article type is associated
        /// (content_to_content, ArticleType) from one of the site's article types.
        /// </summary>
        private const string CrossSiteArticles =
            " FROM article a WHERE a.site_id = @targetSiteId AND NOT a.deleted AND NOT a.is_article_template AND EXISTS (SELECT 1 FROM content_to_content c " +
            "WHERE c.site_id = @siteId AND c.associated_site_id = @targetSiteId AND c.content_type_id = @articleType AND c.associated_content_type_id = @articleType " +
            "AND c.associated_content_id = a.article_type_id)";

        /// <summary>
        /// The site's articles associated with the vendor (content_to_content, either way round).
        /// </summary>
        private const string VendorArticles =
            " FROM article a WHERE a.site_id = @siteId AND NOT a.deleted AND EXISTS (SELECT 1 FROM content_to_content c WHERE " +
            "(c.content_type_id = @vendor AND c.content_id = @vendorId AND c.associated_content_type_id = @article AND c.associated_content_id = a.article_id) OR " +
            "(c.content_type_id = @article AND c.content_id = a.article_id AND c.associated_content_type_id = @vendor AND c.associated_content_id = @vendorId))";

        /// <summary>
        /// At most pageSize of the site's articles whose titles start with the text (any case), by title: enabled or not (either
        /// for null), templates or not, of the article type, published only, associated with the vendor, as each is given.
        /// </summary>
        public ArticleCollection GetArticlesBySiteIdLikeArticleName(int siteId, string articleName, bool? enabled, int pageSize, bool? isArticleTemplate,
            int? articleTypeId, bool? publishedOnly, int? vendorId)
        {
            // With a vendor, the base is the articles linked to it in either direction; otherwise
            // it is all of the site's live articles. The extra filters are appended after either
            // base.
            ArticleCollection articles = new ArticleCollection();
            // publishedOnly must be true to filter: null or false both keep unpublished articles.
            // A null name becomes empty, so its pattern matches every title. The vendor and
            // article content type numbers are sent even when the vendor base is not used.
            articles.AddRange(DataAccess.Query(
                ArticleColumns + (vendorId.HasValue ? VendorArticles : " FROM article a WHERE a.site_id = @siteId AND NOT a.deleted") +
                " AND a.article_title ILIKE @articleName || '%' AND (@enabled::boolean IS NULL OR a.enabled = @enabled) " +
                "AND (@isArticleTemplate::boolean IS NULL OR a.is_article_template = @isArticleTemplate) " +
                "AND (@articleTypeId::integer IS NULL OR a.article_type_id = @articleTypeId) AND (@publishedOnly::boolean IS NOT TRUE OR a.published) " +
                "ORDER BY a.article_title, a.article_id LIMIT @pageSize",
                new
                {
                    siteId,
                    articleName = articleName ?? string.Empty,
                    enabled,
                    isArticleTemplate,
                    articleTypeId,
                    publishedOnly,
                    vendorId,
                    pageSize,
                    vendor = (int)ContentType.Vendor,
                    article = (int)ContentType.Article
                },
                ReadArticle));
            return articles;
        }

        /// <summary>
        /// The articles of the target site cross-posted to the site, by title, from row startIndex to row endIndex (from 1), with
        /// the count of all.
        /// </summary>
        public ArticleCollection GetCrossSiteArticles(int siteId, int targetSiteId, int startIndex, int endIndex)
        {
            // Row numbers count from 1: rows 1 to 10 give skip 0 and take 10. The article type
            // content number binds both sides of the association in CrossSiteArticles.
            return QueryArticlePage(
                CrossSiteArticles,
                new { siteId, targetSiteId, articleType = (int)ContentType.ArticleType, skip = Math.Max(startIndex - 1, 0), take = Math.Max(endIndex - startIndex + 1, 0) });
        }

        /// <summary>
        /// At most maxCount of the articles of the target site cross-posted to the site whose titles start with the text (any case).
        /// </summary>
        public ArticleCollection GetCrossSiteArticles(int siteId, int targetSiteId, string searchText, int maxCount)
        {
            // A null search text becomes empty, so every cross-posted article matches up to
            // maxCount. There is no count of all.
            ArticleCollection articles = new ArticleCollection();
            articles.AddRange(DataAccess.Query(
                ArticleColumns + CrossSiteArticles + " AND a.article_title ILIKE @searchText || '%' ORDER BY a.article_title, a.article_id LIMIT @maxCount",
                new { siteId, targetSiteId, articleType = (int)ContentType.ArticleType, searchText = searchText ?? string.Empty, maxCount },
                ReadArticle));
            return articles;
        }

        /// <summary>
        /// The site's articles associated with the vendor, by title, from row startIndex to row endIndex (from 1), with the count of all.
        /// </summary>
        public ArticleCollection GetVendorAssociatedArticles(int siteId, int startIndex, int endIndex, int vendorId)
        {
            // Both content type numbers are needed because VendorArticles matches the link stored
            // either way round.
            return QueryArticlePage(
                VendorArticles,
                new
                {
                    siteId,
                    vendorId,
                    vendor = (int)ContentType.Vendor,
                    article = (int)ContentType.Article,
                    skip = Math.Max(startIndex - 1, 0),
                    take = Math.Max(endIndex - startIndex + 1, 0)
                });
        }

        /// <summary>
        /// At most pageSize of the site's article types whose names start with the text (any case), by name.
        /// </summary>
        public ArticleTypeCollection GetArticleTypes(int siteId, string articleTypeName, int pageSize)
        {
            // The subquery picks at most pageSize ids by name, and the shared helper reads and
            // sorts them. A null name matches all types.
            return QueryArticleTypes(
                "WHERE article_type_id IN (SELECT article_type_id FROM article_type WHERE site_id = @siteId AND article_type ILIKE @articleTypeName || '%' " +
                "ORDER BY article_type LIMIT @pageSize)",
                new { siteId, articleTypeName = articleTypeName ?? string.Empty, pageSize });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's article types by name, with the count of all.
        /// </summary>
        public ArticleTypeCollection GetArticleTypes(int siteId, int pageIndex, int pageSize)
        {
            // Paging happens in the subquery by name and id, so the helper's own sort by name
            // keeps the page in order. Page 2 of 25 gives skip 25.
            ArticleTypeCollection types = QueryArticleTypes(
                "WHERE article_type_id IN (SELECT article_type_id FROM article_type WHERE site_id = @siteId ORDER BY article_type, article_type_id OFFSET @skip LIMIT @take)",
                new { siteId, skip = Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize });
            // The total is counted separately over all the site's types, so it is right even for
            // an empty page.
            types.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM article_type WHERE site_id = @siteId", new { siteId }));
            return types;
        }

        /// <summary>
        /// One page (@skip, @take) by title of the articles that fromAndWhere selects, with the count of all in TotalCount.
        /// </summary>
        private static ArticleCollection QueryArticlePage(string fromAndWhere, object args)
        {
            // Callers pass a fragment starting with " FROM article a" and the @skip and @take
            // arguments. The count is read from each row, as in QueryArticles.
            ArticleCollection articles = new ArticleCollection { TotalCount = 0 };
            // The count is taken before paging. Title then id fixes the order so that pages do not
            // repeat or skip rows.
            articles.AddRange(DataAccess.Query(
                ArticleColumns + ", COUNT(*) OVER () AS total_count" + fromAndWhere + " ORDER BY a.article_title, a.article_id OFFSET @skip LIMIT @take",
                args,
                r =>
                {
                    // Every row carries the same total; if the page is empty, TotalCount stays 0.
                    articles.TotalCount = (int)r.Get<long>("total_count");
                    return ReadArticle(r);
                }));
            return articles;
        }

        #endregion

        /// <summary>
        /// The site's review types that have a review form (FormService's form of the review type), by title.
        /// </summary>
        public ReviewTypeCollection GetReviewTypesWithForms(int siteId)
        {
            // A review type counts as having a form when a form row points at it with the
            // ReviewType content type. Results are ordered by title, then id.
            ReviewTypeCollection reviewTypes = new ReviewTypeCollection();
            reviewTypes.AddRange(DataAccess.Query(
                ReviewTypeColumns + " WHERE site_id = @siteId AND review_type_id IN (SELECT content_id FROM form WHERE content_type_id = @reviewType) ORDER BY title, review_type_id",
                new { siteId, reviewType = (int)ContentType.ReviewType },
                ReadReviewType));
            return reviewTypes;
        }
    }
}
