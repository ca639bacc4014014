namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class AddEditVendorSettingsTemplate
    {
        protected global::System.Web.UI.WebControls.TextBox txtSettingsTemplateName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSettingsTemplateName;
        protected global::System.Web.UI.WebControls.TextBox txtSortOrder;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvTxtSortOrder;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revSortOrder;
        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
        protected global::System.Web.UI.WebControls.CheckBox chkUpdateAllProducts;
    }
}
