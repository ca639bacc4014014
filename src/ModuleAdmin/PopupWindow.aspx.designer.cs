namespace EvlaRix.ModuleAdmin
{
    public partial class PopupWindow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.LinkButton lbtnpopup;

        protected global::AjaxControlToolkit.ModalPopupExtender MPE;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.GridView gvListItems;

        protected global::System.Web.UI.WebControls.Button btnNewSpec;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Panel pnlAddedSpecs;

        protected global::System.Web.UI.WebControls.GridView gvNewSpecs;
    }
}
