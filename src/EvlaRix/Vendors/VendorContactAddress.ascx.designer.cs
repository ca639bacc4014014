namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorContactAddress
    {
        protected global::System.Web.UI.WebControls.TextBox txtAddressLine1;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvAddressLine1;
        protected global::System.Web.UI.WebControls.TextBox txtAddressLine2;
        protected global::System.Web.UI.WebControls.TextBox txtCity;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCity;
        protected global::System.Web.UI.WebControls.TextBox txtState;
        protected global::System.Web.UI.WebControls.TextBox txtZipPostalCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCountry;
    }
}
