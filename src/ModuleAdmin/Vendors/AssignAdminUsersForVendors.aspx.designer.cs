namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class AssignAdminUsersForVendors
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlAdminUsers;
        protected global::System.Web.UI.WebControls.HiddenField hdnAdminUser;
        protected global::System.Web.UI.WebControls.TextBox txtVendor;
        protected global::System.Web.UI.WebControls.HiddenField hdnVendor;
        protected global::System.Web.UI.WebControls.Button btnAddVendor;
        protected global::System.Web.UI.WebControls.Literal ltlSelectedAdminUsersRole;
        protected global::System.Web.UI.WebControls.ListBox lstbSelectedVendors;
        protected global::System.Web.UI.WebControls.HiddenField hdnSelectedVendors;
        protected global::System.Web.UI.WebControls.HiddenField hdnRemovedVendors;
        protected global::System.Web.UI.WebControls.Button btnRemove;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnClear;
    }
}
