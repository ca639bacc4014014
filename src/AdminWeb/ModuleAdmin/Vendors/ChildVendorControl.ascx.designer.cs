namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class ChildVendorControl
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divChildVendorsData;

        protected global::System.Web.UI.WebControls.TextBox txtChildVendors;

        protected global::System.Web.UI.WebControls.Button btnAddChildVendors;

        protected global::System.Web.UI.WebControls.GridView gvChildVendorList;
    }
}
