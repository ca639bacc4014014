namespace EvlaRix.Platform.Site
{
    public partial class ClientTokens
    {
        protected global::System.Web.UI.WebControls.HyperLink addClientToken;

        protected global::System.Web.UI.WebControls.GridView clientList;

        protected global::EvlaRix.ModuleAdmin.Pager clientListPager;
    }
}
