namespace EvlaRix.ModuleAdmin.Exhibition
{
    public partial class ExhibitionVendorSpecial
    {
        protected global::System.Web.UI.WebControls.TextBox txtTitle;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvTitle;

        protected global::System.Web.UI.WebControls.TextBox txtDescription;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rvrDescription;

        protected global::System.Web.UI.WebControls.Image imgLogo;

        protected global::System.Web.UI.WebControls.FileUpload fuLogo;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
