/*
 * Builds and runs article queries for the picker's search and browse modes; the drop-down mode is
 * not supported. Both modes go through SetCommonParameters, which fills the SQL column list,
 * joins, filters and sort column. They also go through SetCommonColumns, which adds the matching
 * display headers in the same order. ContentPickerQueryBuilder turns the parameters into SQL, and
 * the content service runs it with column names stripped of table prefixes. The base class then
 * copies the returned rows into the results list.
 */
using System.Collections.Specialized;
using System.Globalization;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Controls.ContentPicker.QueryBuilders
{
    public class ArticleResultsBuilder : BaseResultsBuilder
    {
        #region Public Methods

        /// <summary>
        /// Adds a prefix match on the title ahead of the shared filters. Quotes in the text are
        /// doubled and a % is appended, so "it's" becomes 'it''s%', and a null or empty text gives
        /// '%', which matches any non-null title. TOP caps the query at PageSize rows.
        /// </summary>
        public override ContentPickerResultsList GetSearchResults(ContentPickerOptions options)
        {
            ContentPickerResultsList results = new ContentPickerResultsList();
            ContentPickerQueryParameter parameters = new ContentPickerQueryParameter();
            ContentPickerQueryBuilder builder = new ContentPickerQueryBuilder();

            // search only by title
            parameters.Filters.Add("article_title ILIKE '" + (options.SearchText ?? string.Empty).Replace("'", "''") + "%'");

            this.SetCommonParameters(parameters, options);
            this.SetCommonColumns(results, options);

            string query = builder.BuildSearchQuery(parameters);
            // The service receives names without table prefixes, matching how the result set names
            // its columns; article_type.article_type becomes article_type.
            StringCollection basicSelectionColumns = this.GetBasicSelectionColumns(parameters.Columns);
            ContentPickerResultInformation searchResultInformationCollection = _contentService.GetContentPickerSearchResults(query, basicSelectionColumns);
            this.SetContentPickerResults(searchResultInformationCollection, results);

            return results;
        }

        /// <summary>
        /// Runs the same steps as search, without the title filter, and builds a paged query whose
        /// row window comes from PageIndex and PageSize.
        /// </summary>
        public override ContentPickerResultsList GetBrowseResults(ContentPickerOptions options)
        {
            ContentPickerResultsList results = new ContentPickerResultsList();
            ContentPickerQueryParameter parameters = new ContentPickerQueryParameter();
            ContentPickerQueryBuilder builder = new ContentPickerQueryBuilder();

            this.SetCommonParameters(parameters, options);
            this.SetCommonColumns(results, options);

            string query = builder.BuildBrowseQuery(parameters);
            StringCollection basicSelectionColumns = this.GetBasicSelectionColumns(parameters.Columns);
            ContentPickerResultInformation searchResultInformationCollection = _contentService.GetContentPickerBrowseResults(query, basicSelectionColumns);
            this.SetContentPickerResults(searchResultInformationCollection, results);

            return results;
        }

        /// <summary>
        /// The picker's drop-down call maps only Site and ArticleType, so articles have no
        /// drop-down here.
        /// </summary>
        public override ContentPickerDropDownResultsList GetDropDownResults(ContentPickerOptions options)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills the query parameters shared by search and browse, and turns options.SortBy from a
        /// header label into a column name. The SQL columns added here must stay in the same order
        /// as the headers that SetCommonColumns adds, because result cells are matched to headers
        /// by position. The pairs are article_id with Id, then the optional type column with Type,
        /// the optional date_published with Published Date, and article_title with Name.
        /// </summary>
        private void SetCommonParameters(ContentPickerQueryParameter parameters, ContentPickerOptions options)
        {
            parameters.TableName = "article";
            parameters.Options = options;

            parameters.Columns.Add("article_id");

            // provide an article type column
            if (options.ShowArticleTypeColumn)
            {
                parameters.Columns.Add("article_type.article_type");
            }

            // provide an article publish date column
            if (options.ShowArticlePublishedColumn)
            {
                parameters.Columns.Add("date_published");
            }

            parameters.Columns.Add("article_title");

            // join with the article_type table if we're going to need information from it
            if (options.DisplayArticleTypes || options.ShowArticleTypeColumn)
            {
                // The type column refers to article_type.article_type, so it needs this join to
                // resolve.
                parameters.Joins.Add("INNER JOIN article_type ON article.article_type_id = article_type.article_type_id");
            }

            // for enabled items only
            if (options.Enabled.HasValue)
            {
                // A bool is concatenated here, so its ToString writes True or False into the SQL
                // text; the two filters below work the same way.
                parameters.Filters.Add("article.enabled = " + options.Enabled.Value);
            }

            // for published items only
            if (options.IsArticlePublished.HasValue)
            {
                parameters.Filters.Add("published = " + options.IsArticlePublished.Value);
            }

            // for templates only
            if (options.IsArticleTemplate.HasValue)
            {
                parameters.Filters.Add("is_article_template = " + options.IsArticleTemplate.Value);
            }

            // join with multiple tables if the article is cross-posted
            if (options.IsArticleCrossPosted.HasValue && options.IsArticleCrossPosted.Value && options.SelectedSiteId != options.SiteId)
            {
                // Applies only when cross-posting is requested and a site other than the current
                // one is selected. It then filters on both the current and the selected site ids,
                // and the article type filter in the else branch is skipped.
                parameters.Joins.Add("INNER JOIN content_to_content ON content_to_content.associated_content_id = article.article_type_id");
                parameters.Filters.Add("content_to_content.site_id = " + options.SiteId.ToString(CultureInfo.InvariantCulture));
                parameters.Filters.Add("content_to_content.associated_site_id = " + options.SelectedSiteId.ToString(CultureInfo.InvariantCulture));
                parameters.Filters.Add("content_to_content.content_type_id = 40");
                parameters.Filters.Add("content_to_content.associated_content_type_id = 40");
            }
            else 
            {
                // filter by article type id (typically populated when users pick an article type from the drop down)
                if (options.SelectedArticleTypeId > 0)
                {
                    // Zero or less means no type was picked, so no type filter is added.
                    parameters.Filters.Add("article.article_type_id = " + options.SelectedArticleTypeId);
                }
            }

            // set the sorting options
            string sortBy = string.Empty;
            // Maps the header labels used in results.Columns to SQL columns; for example,
            // "Published Date" becomes date_published.
            switch (options.SortBy)
            {
                case "Id":
                    sortBy = "article_id";
                    break;
                case "Name":
                    sortBy = "article_title";
                    break;
                case "Type":
                    sortBy = "article_type.article_type";
                    break;
                case "Published Date":
                    sortBy = "date_published";
                    break;
            }
            // Any other value, including a column name that was already mapped, leaves SortBy
            // empty, so this should run only once per options instance.
            options.SortBy = sortBy;
        }

        /// <summary>
        /// Adds the display headers in the same order as the SQL columns from SetCommonParameters;
        /// adding or moving a header here needs the matching column change there.
        /// </summary>
        private void SetCommonColumns(ContentPickerResultsList results, ContentPickerOptions options)
        {
            results.Columns.Add("Id");

            // provide an article type column
            if (options.ShowArticleTypeColumn)
            {
                results.Columns.Add("Type");
            }

            // provide an article publish date column
            if (options.ShowArticlePublishedColumn)
            {
                results.Columns.Add("Published Date");
            }

            results.Columns.Add("Name");
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Created when the builder is constructed and shared by search and browse on that
        /// instance.
        /// </summary>
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        #endregion
    }
}
