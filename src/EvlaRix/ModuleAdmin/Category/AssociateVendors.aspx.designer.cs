namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AssociateVendors
    {
        protected global::System.Web.UI.WebControls.TextBox txtVendorName;

        protected global::System.Web.UI.WebControls.HiddenField hdnVendorId;

        protected global::System.Web.UI.WebControls.LinkButton lbtnAdd;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.GridView gvVendors;
    }
}
