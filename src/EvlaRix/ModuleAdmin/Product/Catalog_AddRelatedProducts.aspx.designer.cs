namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddRelatedProducts
    {
        protected global::System.Web.UI.WebControls.Label lblProductName;

        protected global::System.Web.UI.WebControls.TextBox txtProductName;

        protected global::System.Web.UI.WebControls.Literal lblProductId;

        protected global::System.Web.UI.WebControls.TextBox txtProductId;

        protected global::System.Web.UI.WebControls.TextBox sortOrderTextBox;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator sortOrderRequiredValidator;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator sortOrderIntegerValidator;

        protected global::System.Web.UI.WebControls.Label lblEnableProduct;

        protected global::System.Web.UI.WebControls.CheckBox chkProductEnabled;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
