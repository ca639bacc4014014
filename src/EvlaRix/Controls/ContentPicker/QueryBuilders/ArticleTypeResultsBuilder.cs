/*
 * Serves the picker's article type drop-down; search and browse throw NotSupportedException. It
 * selects article_type_id as each entry's value and article_type as its text, sorts by name and
 * limits the rows to one site. It passes the query to the content service, and the base class
 * turns the returned key/value pairs into drop-down entries.
 */
using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Controls.ContentPicker.QueryBuilders
{
    public class ArticleTypeResultsBuilder : BaseResultsBuilder
    {
        #region Public Methods

        public override ContentPickerResultsList GetSearchResults(ContentPickerOptions options)
        {
            throw new System.NotSupportedException();
        }

        public override ContentPickerResultsList GetBrowseResults(ContentPickerOptions options)
        {
            throw new System.NotSupportedException();
        }

        public override ContentPickerDropDownResultsList GetDropDownResults(ContentPickerOptions options)
        {
            ContentPickerDropDownResultsList results = new ContentPickerDropDownResultsList();
            ContentPickerQueryParameter parameters = new ContentPickerQueryParameter();
            ContentPickerQueryBuilder builder = new ContentPickerQueryBuilder();

            // content parameters
            parameters.TableName = "article_type";
            parameters.Options = options;

            // Both names are selected and also passed to the service, which uses them as the key
            // column and the label column.
            string columnForValue = "article_type_id";
            string columnForText = "article_type";

            parameters.Columns.Add(columnForValue);
            parameters.Columns.Add(columnForText);
            // Overwrites the caller's SortBy, so the options object comes back with article_type
            // as its sort key.
            parameters.Options.SortBy = "article_type";

            // filter by the site if one is specified; otherwise, filter by the current site
            if (options.SelectedSiteId > 0)
            {
                // For example, SelectedSiteId 7 gives "site_id = 7", while 0 falls back to the
                // current SiteId.
                parameters.Filters.Add("site_id = " + options.SelectedSiteId);
            }
            else
            {
                parameters.Filters.Add("site_id = " + options.SiteId);
            }

            string query = builder.BuildDropDownQuery(parameters);
            Dictionary<string, string> resultsCollection = _contentService.GetContentPickerDropDownResults(query, columnForValue, columnForText);
            this.SetContentPickerDropDownResults(resultsCollection, results);

            return results;
        }

        #endregion

        #region Private Members

        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        #endregion
    }
}
