namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class DeletedArticleList
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl hdrArticleList;

        protected global::System.Web.UI.WebControls.DropDownList ddlArticleType;

        protected global::System.Web.UI.WebControls.TextBox txtDeletedArticleTitle;

        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.TextBox txtDeletedArticleId;

        protected global::System.Web.UI.WebControls.CompareValidator cvDeletedArticleId;

        protected global::System.Web.UI.WebControls.DropDownList authorList;

        protected global::System.Web.UI.WebControls.CheckBoxList chklFeaturedSettingsFilter;

        protected global::System.Web.UI.WebControls.CheckBox chkDeletedTemplates;

        protected global::System.Web.UI.WebControls.Button btnfilter;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.GridView gvDeletedArticles;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected Pager pagerDeletedArticleList;
    }
}
