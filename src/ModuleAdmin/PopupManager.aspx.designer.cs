namespace EvlaRix.ModuleAdmin
{
    public partial class PopupManager
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.PlaceHolder phPopupContainer;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
