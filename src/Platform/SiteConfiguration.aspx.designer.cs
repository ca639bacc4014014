namespace EvlaRix.Platform
{
    public partial class SiteConfiguration
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Literal ltlAdminAppVersion;

        protected global::System.Web.UI.WebControls.Literal ltlAdminAppBuildDate;

        protected global::System.Web.UI.WebControls.Literal ltlAdminDbName;

        protected global::System.Web.UI.WebControls.Literal ltlDbVersion;

        protected global::System.Web.UI.WebControls.Literal ltlDbModified;

        protected global::System.Web.UI.WebControls.Literal ltlAdminCacheEnabled;

        protected global::System.Web.UI.WebControls.HyperLink lnkRemoteCacheURL;

        protected global::System.Web.UI.WebControls.Literal esServerUrlAdmin;

        protected global::System.Web.UI.WebControls.Literal schedulerServiceServer;

        protected global::System.Web.UI.WebControls.Literal ltlPublicAppVersion;

        protected global::System.Web.UI.WebControls.Literal ltlPublicBuildDate;

        protected global::System.Web.UI.WebControls.Literal ltlPublicDbName;

        protected global::System.Web.UI.WebControls.Literal ltlPublicCacheEnabled;

        protected global::System.Web.UI.WebControls.Literal ltlPublicSmtp;

        protected global::System.Web.UI.WebControls.Literal esServerUrl;
    }
}
