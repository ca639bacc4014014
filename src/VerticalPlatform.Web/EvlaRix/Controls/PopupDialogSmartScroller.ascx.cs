using System;
using System.Web.UI;

namespace EvlaRix.Controls
{
    /// <summary>
    /// Control used to set our current scroll position of the popup dialog.
    /// This preserves our dialog position when we do an ajax call to refresh
    /// the content within our dialog.
    /// </summary>
    public partial class PopupDialogSmartScroller : UserControl
    {
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            string script = "<script type=\"text/javascript\">$(document).ready(function(){var scroller = new VP.Scroller('" + hdnYCoordinateHolder.ClientID + "');});</script>";
            this.Page.ClientScript.RegisterStartupScript(typeof(UserControl), "SmartScroller", script);
        }

    }
}
