// Stand-in for AjaxControlToolkit.FilteredTextBoxExtender (the AjaxControlToolkit package, not served):
// a plain server control holding the properties that the markup sets. It renders nothing: the page's
// own validation checks what the text box holds.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    [Flags]
    public enum FilterTypes
    {
        Custom = 1,
        Numbers = 2,
        UppercaseLetters = 4,
        LowercaseLetters = 8
    }

    public class FilteredTextBoxExtender : Control
    {
        public string TargetControlID { get; set; }

        public FilterTypes FilterType { get; set; }

        public string ValidChars { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}
