namespace EvlaRix.Platform
{
    public partial class CacheManager
    {
        protected global::System.Web.UI.WebControls.Button btnClearCache;
        protected global::System.Web.UI.WebControls.Button btnClearMinifierOutputCache;
        protected global::System.Web.UI.WebControls.Button btnClearTemporaryFolder;
        protected global::System.Web.UI.WebControls.Button btnRegenerate;
        protected global::System.Web.UI.WebControls.Button btnRemoveSiteMapBuilder;
        protected global::System.Web.UI.WebControls.Button btnClearSiteMapBuilders;
    }
}
