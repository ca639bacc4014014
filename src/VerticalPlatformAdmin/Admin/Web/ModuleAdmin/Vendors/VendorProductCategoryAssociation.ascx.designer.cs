namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorProductCategoryAssociation
    {
        protected global::System.Web.UI.WebControls.TextBox associatedCategoryId;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator associatedCategoryIdValidator;
        protected global::System.Web.UI.WebControls.CompareValidator associatedCategoryIdCompareValidator;
        protected global::System.Web.UI.WebControls.TextBox sortOrderInput;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator sortOrderValidator;
        protected global::System.Web.UI.WebControls.CompareValidator sortOrderCompareValidator;
    }
}
