/*
 * Holds one drop-down entry; the builders store a row's key column in Value and its label column
 * in Text.
 */
namespace EvlaRix.Controls.ContentPicker
{
    public class ContentPickerDropDownResult
    {
        #region Properties

        public string Text { get; set; }
        public string Value { get; set; }

        #endregion
    }
}
