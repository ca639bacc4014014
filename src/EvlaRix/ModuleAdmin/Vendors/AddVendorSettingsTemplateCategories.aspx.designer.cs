namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class AddVendorSettingsTemplateCategories
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Literal ltlCategoryId;
        protected global::System.Web.UI.WebControls.TextBox txtCategory;
        protected global::System.Web.UI.WebControls.Button btnAssociateCategory;
        protected global::System.Web.UI.WebControls.GridView gvCategory;
    }
}
