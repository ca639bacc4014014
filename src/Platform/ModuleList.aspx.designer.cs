namespace EvlaRix.Platform
{
    public partial class ModuleList
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddModule;

        protected global::System.Web.UI.WebControls.GridView gvModule;
    }
}
