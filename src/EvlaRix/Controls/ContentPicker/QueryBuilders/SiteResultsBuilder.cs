/*
 * Serves the picker's site drop-down; search and browse throw NotSupportedException. It selects
 * site_id as each entry's value and site_name as its text, orders by site_id and adds a fixed
 * site_type_id filter. It passes the query to the content service, and the base class turns the
 * returned key/value pairs into drop-down entries.
 */
using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Controls.ContentPicker.QueryBuilders
{
    public class SiteResultsBuilder : BaseResultsBuilder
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
            parameters.TableName = "site";
            parameters.Options = options;

            // Both names go into the SELECT list and are also passed to the service as the key and
            // label columns, so the two uses must match.
            string columnForValue = "site_id";
            string columnForText = "site_name";

            parameters.Columns.Add(columnForValue);
            parameters.Columns.Add(columnForText);
            // Overwrites the caller's SortBy, so entries are ordered by id rather than by name.
            // Unlike the article type drop-down, no site id filter is applied.
            parameters.Options.SortBy = "site_id";

            // issue a special filter to ignore solution sites
            parameters.Filters.Add("site_type_id = 1");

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
