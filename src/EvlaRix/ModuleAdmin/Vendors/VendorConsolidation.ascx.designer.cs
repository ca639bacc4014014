namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorConsolidation
    {
        protected global::System.Web.UI.WebControls.Literal ltlSourceVendorType;
        protected global::System.Web.UI.WebControls.Literal ltlSourceVendor;
        protected global::System.Web.UI.WebControls.TextBox txtSourceVendor;
        protected global::System.Web.UI.WebControls.HiddenField hdnSourceVendor;
        protected global::System.Web.UI.WebControls.Button btnAddAsChild;
        protected global::System.Web.UI.WebControls.Button btnMove;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.TextBox txtTargetVendor;
        protected global::System.Web.UI.WebControls.HiddenField hdnTargetVendor;
        protected global::System.Web.UI.WebControls.Literal ltlTargetVendorType;
        protected global::System.Web.UI.WebControls.Literal ltlTargetVendor;
    }
}
