namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddProductToGroup
    {
        protected global::System.Web.UI.WebControls.TextBox txtGroupId;

        protected global::System.Web.UI.WebControls.TextBox txtProductId;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnRemove;

        protected global::System.Web.UI.WebControls.ListBox lstProducts;
    }
}
