namespace EvlaRix.ModuleAdmin.VanityUrls
{
    public partial class VanityUrlList
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddNew;
        protected global::System.Web.UI.WebControls.Repeater rptVanityList;
        protected Pager pagerVanityUrl;
    }
}
