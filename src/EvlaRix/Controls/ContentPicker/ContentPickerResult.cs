/*
 * Holds one result row as a list of cell strings that line up by position with the Columns of the
 * containing results list.
 */
using System.Collections.Generic;

namespace EvlaRix.Controls.ContentPicker
{
    public class ContentPickerResult
    {
        #region Properties

        public List<string> Properties
        {
            get { return _properties; }
        }

        #endregion

        #region Private Members

        private List<string> _properties = new List<string>();

        #endregion
    }
}
