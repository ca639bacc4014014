/*
 * Base for the per-content-type result builders. It declares the search, browse and drop-down
 * operations and holds the shared steps that turn service output into picker result lists.
 * Subclasses build a ContentPickerQueryParameter, get SQL from ContentPickerQueryBuilder, run it
 * through the content service and then call these helpers.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Controls.ContentPicker.QueryBuilders
{
    public abstract class BaseResultsBuilder
    {
        #region Public Methods

        public abstract ContentPickerResultsList GetSearchResults(ContentPickerOptions options);
        public abstract ContentPickerResultsList GetBrowseResults(ContentPickerOptions options);
        public abstract ContentPickerDropDownResultsList GetDropDownResults(ContentPickerOptions options);

        #endregion

        #region Protected Methods

        /// <summary>
        /// Each NameValueCollection becomes one row, with its values appended in key order. A row's
        /// Properties therefore line up with results.Columns only if the keys arrive in the
        /// selected column order.
        /// </summary>
        protected void SetContentPickerResults(ContentPickerResultInformation databaseResults, ContentPickerResultsList results)
        {
            foreach (NameValueCollection resultCollection in databaseResults.Results)
            {
                ContentPickerResult result = new ContentPickerResult();

                foreach (string key in resultCollection.Keys)
                {
                    result.Properties.Add(resultCollection[key]);
                }

                results.Results.Add(result);
            }

            results.TotalCount = databaseResults.Total;
        }

        /// <summary>
        /// Each dictionary key becomes an entry's Value and each dictionary value becomes its Text.
        /// </summary>
        protected void SetContentPickerDropDownResults(Dictionary<string, string> databaseResults, ContentPickerDropDownResultsList results)
        {
            foreach (KeyValuePair<string, string> kvp in databaseResults)
            {
                ContentPickerDropDownResult result = new ContentPickerDropDownResult();
                result.Value = kvp.Key;
                result.Text = kvp.Value;

                results.DropDownResults.Add(result);
            }
        }

        /// <summary>
        /// Drops the table prefix so the names match the result set's columns:
        /// "article_type.article_type" gives "article_type", and "article_id" is kept as is. This
        /// must agree with the basic mode of GetSelectionColumnsString in
        /// ContentPickerQueryBuilder.
        /// </summary>
        protected StringCollection GetBasicSelectionColumns(StringCollection columns)
        {
            StringCollection basicColumns = new StringCollection();

            foreach (string column in columns)
            {
                if (column.Split('.').Length > 1)
                {
                    basicColumns.Add(column.Split('.')[1]);
                }
                else
                {
                    basicColumns.Add(column);
                }
            }

            return basicColumns;
        }

        #endregion
    }
}
