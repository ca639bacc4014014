namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddVendor
    {
        protected global::System.Web.UI.WebControls.Literal lblVendorName;
        protected global::System.Web.UI.WebControls.TextBox txtVendorName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvVendorName;
        protected global::System.Web.UI.WebControls.Literal ltlManufacSeller;
        protected global::System.Web.UI.WebControls.CheckBoxList chklManufacSeller;
        protected global::System.Web.UI.WebControls.Literal ltlLeadEnabled;
        protected global::System.Web.UI.WebControls.CheckBox chkLeadEnabled;
        protected global::System.Web.UI.WebControls.Literal ltlShowGetQuote;
        protected global::System.Web.UI.WebControls.CheckBox chkShowGetQuote;
        protected global::System.Web.UI.WebControls.Label lblEnableVendor;
        protected global::System.Web.UI.WebControls.CheckBox chkVendorEnabled;
        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
