namespace EvlaRix.ModuleAdmin.Product
{
    public partial class OrphanProducts
    {
        protected global::System.Web.UI.WebControls.TextBox orphanProductName;

        protected global::System.Web.UI.WebControls.TextBox orphanProductId;

        protected global::System.Web.UI.WebControls.GridView gvOrphanProducts;

        protected Pager PagerOrphanProductList;
    }
}
