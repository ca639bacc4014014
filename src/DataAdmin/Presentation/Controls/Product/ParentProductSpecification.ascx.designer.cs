namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ParentProductSpecification
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddSKUSpecification;

        protected global::System.Web.UI.WebControls.GridView gvProductRelatedSpecification;
    }
}
