namespace EvlaRix.ModuleAdmin.SubHome
{
    public partial class SubHomeList
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.Panel pnlSubHomeList;
        protected global::System.Web.UI.WebControls.HyperLink lnkAdd;
        protected global::System.Web.UI.WebControls.GridView gvSubHomes;
    }
}
