namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ProductDisplayStatusDetail
    {
        protected global::System.Web.UI.WebControls.Literal ltlDescription;

        protected global::System.Web.UI.WebControls.Literal ltlDefaultRank;

        protected global::System.Web.UI.WebControls.Literal ltlDefaultSearchRank;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddDisplayStatus;

        protected global::System.Web.UI.WebControls.GridView gvProductDisplayStatus;
    }
}
