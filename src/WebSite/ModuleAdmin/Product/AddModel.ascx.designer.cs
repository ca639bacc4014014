namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddModel
    {
        protected global::System.Web.UI.WebControls.Literal ltlModelName;

        protected global::System.Web.UI.WebControls.TextBox txtModelName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvModelName;

        protected global::System.Web.UI.WebControls.Literal ltlCatalogNumber;

        protected global::System.Web.UI.WebControls.TextBox txtCatalogNumber;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCatalogNumber;

        protected global::System.Web.UI.WebControls.Literal ltlDisplayOrder;

        protected global::System.Web.UI.WebControls.TextBox txtDisplayOrder;

        protected global::System.Web.UI.WebControls.Label lblEnableModel;

        protected global::System.Web.UI.WebControls.CheckBox chkModelEnabled;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
