namespace EvlaRix.ModuleAdmin.Product
{
    public partial class CategoryDetail
    {
        protected global::System.Web.UI.WebControls.GridView gvCategory;

        protected global::System.Web.UI.WebControls.Literal ltlCategoryName;

        protected global::System.Web.UI.WebControls.TextBox txtCategoryId;

        protected global::System.Web.UI.WebControls.Button btnAssociateCategory;
    }
}
