// Stand-in for AjaxControlToolkit.ConfirmButtonExtender (the AjaxControlToolkit package, not served): a plain server control
// holding the properties that the pages set. It renders nothing.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ConfirmButtonExtender : Control
    {
        public string TargetControlID { get; set; }

        public string ConfirmText { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}
