namespace EvlaRix.ModuleAdmin.Product
{
    public partial class SearchOptions
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddSearchOption;

        protected global::System.Web.UI.WebControls.GridView gvSearchOption;

        protected global::System.Web.UI.WebControls.Button applyChanges;
    }
}
