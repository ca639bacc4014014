namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorOfficeSetupControl
    {
        protected global::System.Web.UI.WebControls.GridView gvOfficeSetupAction;
    }
}
