/*
 * Gathers what ContentPickerQueryBuilder needs for one query: the table name, the options, and the
 * column, join and filter lists that the result builders append to. The sort order and the paging
 * window are computed from Options each time they are read, so Options must be set first.
 */
using System.Collections.Specialized;

namespace EvlaRix.Controls.ContentPicker.QueryBuilders
{
    public class ContentPickerQueryParameter
    {
        #region Properties

        public string TableName { get; set; }
        public ContentPickerOptions Options { get; set; }

        public StringCollection Filters
        {
            get { return _filters; }
        }

        public StringCollection Joins
        {
            get { return _joins; }
        }

        public StringCollection Columns
        {
            get { return _columns; }
        }

        public string SortOrder
        {
            get
            {
                string sortOrder = "DESC";
                if (Options.AscendingSortOrder)
                {
                    sortOrder = "ASC";
                }

                return sortOrder;
            }
        }

        /// <summary>
        /// PageIndex is one-based: with PageSize 10, PageIndex 1 gives 1 and PageIndex 3 gives 21.
        /// </summary>
        public int StartIndex
        {
            get
            {
                return Options.PageSize * (Options.PageIndex - 1) + 1;
            }
        }

        /// <summary>
        /// Inclusive end of the window, for example 30 for StartIndex 21 and PageSize 10.
        /// </summary>
        public int EndIndex
        {
            get
            {
                return StartIndex + Options.PageSize - 1;
            }
        }
        #endregion

        #region Private members

        private StringCollection _filters = new StringCollection();
        private StringCollection _joins = new StringCollection();
        private StringCollection _columns = new StringCollection();

        #endregion
    }
}
