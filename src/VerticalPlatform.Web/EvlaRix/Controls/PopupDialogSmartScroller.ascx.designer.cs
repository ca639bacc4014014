namespace EvlaRix.Controls {
    using System.Web.UI;
    using System.Web.UI.HtmlControls;    
    using System.Web.UI.WebControls;
    
    
    public partial class PopupDialogSmartScroller {
        protected System.Web.UI.WebControls.HiddenField hdnYCoordinateHolder;
    }
}
