namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AssociateSubcategory
    {
        protected global::System.Web.UI.WebControls.GridView gvCategories;
        protected global::System.Web.UI.WebControls.Button btnAssociate;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
