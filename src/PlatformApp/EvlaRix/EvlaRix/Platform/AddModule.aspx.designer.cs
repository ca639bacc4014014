namespace EvlaRix.Platform
{
    public partial class AddModule
    {
        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.TextBox txtPath;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
    }
}
