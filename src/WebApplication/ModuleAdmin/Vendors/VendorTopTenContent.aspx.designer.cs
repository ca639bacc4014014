namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorTopTenContent
    {
        protected global::System.Web.UI.WebControls.DropDownList contentTypeddl;

        protected global::System.Web.UI.WebControls.TextBox contentIdText;

        protected global::System.Web.UI.WebControls.TextBox sortOrderText;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator vendorTopContentSortOrderRequired;

        protected global::System.Web.UI.WebControls.CompareValidator vendorTopContentSortOrderNumberValidation;
    }
}
