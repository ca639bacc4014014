/*
 * Wraps the entries a result builder returns for a drop-down.
 */
using System.Collections.Generic;

namespace EvlaRix.Controls.ContentPicker
{
    public class ContentPickerDropDownResultsList
    {
        #region Properties

        public List<ContentPickerDropDownResult> DropDownResults
        {
            get { return _dropDownResults; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Created with the object and exposed only through a getter, so builders add to this one
        /// list instead of replacing it.
        /// </summary>
        private List<ContentPickerDropDownResult> _dropDownResults = new List<ContentPickerDropDownResult>();

        #endregion
    }
}
