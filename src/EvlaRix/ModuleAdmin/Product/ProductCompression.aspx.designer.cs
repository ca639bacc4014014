namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductCompression
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.TextBox textProductId;

        protected global::System.Web.UI.WebControls.TextBox txtGroupId;

        protected global::System.Web.UI.WebControls.GridView gvGroupProduct;

        protected global::System.Web.UI.WebControls.TextBox txtParentProductId;
    }
}
