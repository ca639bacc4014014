namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SearchGroupControl
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddSearchGroup;

        protected global::System.Web.UI.WebControls.GridView gvSearchGroup;
    }
}
