namespace EvlaRix.ModuleAdmin.Reviews
{
    public partial class ReviewDashboard
    {
        protected global::System.Web.UI.WebControls.TextBox article_Id;
        protected global::System.Web.UI.WebControls.DropDownList sortByColumnList;
        protected global::System.Web.UI.WebControls.TextBox reviewTitle;
        protected global::System.Web.UI.WebControls.DropDownList authorList;
        protected global::System.Web.UI.WebControls.TextBox fromDate;
        protected global::System.Web.UI.WebControls.TextBox toDate;
        protected global::System.Web.UI.WebControls.Button filterButton;
        protected global::System.Web.UI.WebControls.Button restButton;
        protected global::System.Web.UI.WebControls.GridView reviewArticleList;
        protected global::System.Web.UI.WebControls.Label messageLabel;
        protected Pager reviewListPager;
    }
}
