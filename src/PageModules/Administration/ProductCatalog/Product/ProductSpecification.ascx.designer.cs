namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductSpecification
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddSpecification;

        protected global::System.Web.UI.WebControls.GridView gvProductRelatedSpecification;
    }
}
