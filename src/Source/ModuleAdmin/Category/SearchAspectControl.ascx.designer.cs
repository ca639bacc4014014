namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SearchAspectControl
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddSearchAspect;

        protected global::System.Web.UI.WebControls.GridView gvSearchAspect;
    }
}
