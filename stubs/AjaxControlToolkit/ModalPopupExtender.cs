// Stand-in for AjaxControlToolkit.ModalPopupExtender (the AjaxControlToolkit package, not served):
// a plain server control holding the properties that the markup sets. It renders nothing: the popup
// panel shows in the page itself, so the page stays usable without the toolkit's script.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        public string TargetControlID { get; set; }

        public string PopupControlID { get; set; }

        public string BackgroundCssClass { get; set; }

        public string OkControlID { get; set; }

        public string CancelControlID { get; set; }

        public bool DropShadow { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }
}
