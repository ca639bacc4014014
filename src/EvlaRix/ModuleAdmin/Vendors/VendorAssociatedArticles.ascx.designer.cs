namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorAssociatedArticles
    {
        protected global::System.Web.UI.WebControls.Repeater rptArticleList;
    }
}
