namespace EvlaRix.Platform
{
    public partial class PredefinedPageList
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.HyperLink lnkAdd;

        protected global::System.Web.UI.WebControls.GridView gvPage;
    }
}
