/*
 * Turns a ContentPickerQueryParameter into SQL text for three picker modes. Search selects the
 * first PageSize rows in the chosen order. Browse numbers the matching rows in a common table
 * expression, returns the rows between StartIndex and EndIndex, then counts all matches into
 * @totalCount. The drop-down query selects every match in ascending order. All three use the same
 * helpers for the column list, joins and WHERE clause, so the page and count parts of browse
 * filter identically.
 */
using System;
using System.Text;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Controls.ContentPicker.QueryBuilders
{
    public class ContentPickerQueryBuilder
    {
        #region Public Methods

        /// <summary>
        /// PageIndex plays no part here; the query returns the first page of up to PageSize rows.
        /// </summary>
        public string BuildSearchQuery(ContentPickerQueryParameter parameters)
        {
            StringBuilder query = new StringBuilder();

            query.AppendLine("SELECT TOP (" + parameters.Options.PageSize + ") " + this.GetSelectionColumnsString(parameters, false));
            query.AppendLine("FROM " + parameters.TableName);
            query.AppendLine(this.GetJoinStatementsString(parameters));
            query.AppendLine(this.GetFilterConditionsString(parameters));
            // SortOrder gives ASC or DESC, and SortBy must already hold a column name set by the
            // result builder.
            query.AppendLine("ORDER BY " + parameters.Options.SortBy + " " + parameters.SortOrder);

            return query.ToString();
        }

        /// <summary>
        /// The CTE's column list uses prefix-free names so the outer SELECT and the caller can
        /// refer to them, while the inner SELECT keeps the full names so joined columns resolve.
        /// For PageSize 10 and PageIndex 3, the outer WHERE keeps rows 21 through 30.
        /// </summary>
        public string BuildBrowseQuery(ContentPickerQueryParameter parameters)
        {
            StringBuilder query = new StringBuilder();

            query.AppendLine("WITH temp_" + parameters.TableName + " (row, " + this.GetSelectionColumnsString(parameters, true) + ")" );
            query.AppendLine("AS");
            query.AppendLine("(");
            query.AppendLine("\t" + "SELECT ROW_NUMBER() OVER (ORDER BY " + parameters.Options.SortBy + " " + parameters.SortOrder + ") AS row, " + this.GetSelectionColumnsString(parameters, false));
            query.AppendLine("FROM " + parameters.TableName);
            query.AppendLine(this.GetJoinStatementsString(parameters));
            query.AppendLine(this.GetFilterConditionsString(parameters));
            query.AppendLine(")");
            query.AppendLine("SELECT " + this.GetSelectionColumnsString(parameters, true));
            query.AppendLine("FROM temp_" + parameters.TableName);
            // The batch assigns to @totalCount without declaring it, so whoever executes it must
            // supply that variable, for example as an output parameter.
            query.AppendLine("WHERE (row BETWEEN " + parameters.StartIndex + " AND " + parameters.EndIndex + ")");
            query.AppendLine("ORDER BY row");

            // total count calculation
            query.AppendLine("SELECT @totalCount = COUNT(*)");
            query.AppendLine("FROM " + parameters.TableName);
            query.AppendLine(this.GetJoinStatementsString(parameters));
            query.AppendLine(this.GetFilterConditionsString(parameters));

            return query.ToString();
        }

        /// <summary>
        /// Neither paging nor the sort-order option applies: every matching row is returned in
        /// ascending order of options.SortBy.
        /// </summary>
        public string BuildDropDownQuery(ContentPickerQueryParameter parameters)
        {
            StringBuilder query = new StringBuilder();

            query.AppendLine("SELECT " + this.GetSelectionColumnsString(parameters, false));
            query.AppendLine("FROM " + parameters.TableName);
            query.AppendLine(this.GetJoinStatementsString(parameters));
            query.AppendLine(this.GetFilterConditionsString(parameters));
            query.AppendLine("ORDER BY " + parameters.Options.SortBy + " ASC");

            return query.ToString();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For the columns article_id and article_type.article_type, basic mode gives "article_id,
        /// article_type" and the other mode gives "article_id, article_type.article_type". With no
        /// columns the result is an empty string.
        /// </summary>
        private string GetSelectionColumnsString(ContentPickerQueryParameter parameters, bool basic)
        {
            StringBuilder columnString = new StringBuilder();

            // Without this guard, the trailing Remove would get a negative start index on an empty
            // builder.
            if (parameters.Columns.Count > 0)
            {
                foreach (string column in parameters.Columns)
                {
                    if (basic)
                    {
                        string basicColumn = column;
                        // strip the table name out of the column name if the name exists
                        if (column.Split('.').Length > 1)
                        {
                            basicColumn = column.Split('.')[1];
                        }

                        columnString.Append(basicColumn + ", ");
                    }
                    else
                    {
                        columnString.Append(column + ", ");
                    }
                }

                // remove the last two characters: comma, and space
                columnString.Remove(columnString.Length - 2, 2);
            }

            return columnString.ToString();
        }

        /// <summary>
        /// Each join goes on its own line; with no joins the result is empty and the query gets a
        /// blank line.
        /// </summary>
        private string GetJoinStatementsString(ContentPickerQueryParameter parameters)
        {
            StringBuilder joinString = new StringBuilder();

            foreach (string join in parameters.Joins)
            {
                joinString.AppendLine(join);
            }

            return joinString.ToString();
        }

        private string GetFilterConditionsString(ContentPickerQueryParameter parameters)
        {
            StringBuilder filterConditionString = new StringBuilder();

            // With filters x and y the text grows to "WHERE x AND y AND ", and removing the last
            // four characters leaves "WHERE x AND y " with a trailing space. With no filters, no
            // WHERE is written.
            if (parameters.Filters.Count > 0)
            {
                filterConditionString.Append("WHERE ");

                foreach (string filterCondition in parameters.Filters)
                {
                    filterConditionString.Append(filterCondition + " AND ");
                }

                // remove the last four characters: AND, and space
                filterConditionString.Remove(filterConditionString.Length - 4, 4);
            }

            return filterConditionString.ToString();
        }
        #endregion
    }
}
