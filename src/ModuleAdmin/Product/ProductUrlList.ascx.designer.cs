namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductUrlList
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddUrl;
        protected global::System.Web.UI.WebControls.GridView gvProductUrl;
    }
}
