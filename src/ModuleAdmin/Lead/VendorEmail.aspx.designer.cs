namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class VendorEmail
    {
        protected global::System.Web.UI.WebControls.HiddenField hdnEmailId;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.CustomValidator emailAddressValidator;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
    }
}
