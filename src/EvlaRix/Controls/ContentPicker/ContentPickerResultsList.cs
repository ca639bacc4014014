/*
 * Holds one page of picker results: the display column headers, rows whose cells follow that same
 * order, and the total match count.
 */
using System.Collections.Generic;

namespace EvlaRix.Controls.ContentPicker
{
    public class ContentPickerResultsList
    {
        #region Properties

        public List<ContentPickerResult> Results
        {
            get { return _results; }
        }

        public List<string> Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// Copied from the total the data service reports, not counted from Results.
        /// </summary>
        public int TotalCount { get; set; }

        #endregion

        #region Private Members

        private List<ContentPickerResult> _results = new List<ContentPickerResult>();
        private List<string> _columns = new List<string>();

        #endregion
    }
}
