namespace EvlaRix.Platform.Region
{
    public partial class RegionList
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddRegion;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddRegionForAllSites;

        protected global::System.Web.UI.WebControls.GridView gvRegionList;

        protected global::EvlaRix.ModuleAdmin.Pager pagerRegion;
    }
}
