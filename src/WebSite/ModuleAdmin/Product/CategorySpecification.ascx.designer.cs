namespace EvlaRix.ModuleAdmin.Product
{
    public partial class CategorySpecification
    {
        protected global::System.Web.UI.WebControls.Button btnAddCategoryRelatedSpecificationTop;

        protected global::System.Web.UI.WebControls.GridView gvCategoryRelatedSpecification;

        protected global::System.Web.UI.WebControls.Button btnAddCategoryRelatedSpecificationBottom;
    }
}
