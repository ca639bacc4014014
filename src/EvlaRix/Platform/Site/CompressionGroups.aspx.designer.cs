namespace EvlaRix.Platform.Site
{
    public partial class CompressionGroups
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel pnlCompressionGroupList;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCompressionGroupSearch;

        protected global::System.Web.UI.WebControls.TextBox txtGroupName;

        protected global::System.Web.UI.WebControls.TextBox txtGroupId;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddGroup;

        protected global::System.Web.UI.WebControls.GridView gvCompressionGroups;

        protected global::EvlaRix.ModuleAdmin.Pager CompressionGroupListPager;
    }
}
