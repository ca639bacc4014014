namespace EvlaRix.Platform
{
    public partial class Designer
    {
        protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy1;
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.HyperLink lnkField;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
        protected global::System.Web.UI.WebControls.TextBox txtTitle;
        protected global::System.Web.UI.WebControls.TextBox txtThanksMsg;
        protected global::System.Web.UI.WebControls.TextBox txtSubject;
        protected global::System.Web.UI.WebControls.TextBox txtBody;
    }
}
