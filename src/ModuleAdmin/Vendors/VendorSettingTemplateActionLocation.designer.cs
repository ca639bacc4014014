namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorSettingTemplateActionLocation
    {
        protected global::System.Web.UI.WebControls.GridView leadActionsGrid;
    }
}
