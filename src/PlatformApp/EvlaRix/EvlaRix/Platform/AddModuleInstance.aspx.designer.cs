namespace EvlaRix.Platform
{
    public partial class AddModuleInstance
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlModuleList;

        protected global::System.Web.UI.WebControls.TextBox txtModuleTitle;

        protected global::System.Web.UI.WebControls.TextBox txtTitleLinkUrl;

        protected global::System.Web.UI.WebControls.DropDownList ddlModulePane;

        protected global::System.Web.UI.WebControls.TextBox txtCustomStyle;

        protected global::System.Web.UI.WebControls.TextBox txtSortOrder;

        protected global::System.Web.UI.WebControls.CheckBox chkModuleEnabled;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
