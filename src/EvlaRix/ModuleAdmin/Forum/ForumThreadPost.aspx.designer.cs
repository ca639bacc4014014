namespace EvlaRix.ModuleAdmin.Forum
{
    public partial class ForumThreadPost
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.DropDownList ddlTopic;
        protected global::System.Web.UI.WebControls.RadioButton rdbThread;
        protected global::System.Web.UI.WebControls.RadioButton rdbPost;
        protected global::System.Web.UI.WebControls.RadioButton rdbMostRecent;
        protected global::System.Web.UI.WebControls.RadioButton rdbThreadId;
        protected global::System.Web.UI.WebControls.TextBox txtThreadId;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender fteThreadId;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPost;
        protected global::System.Web.UI.WebControls.RadioButton rdbPostId;
        protected global::System.Web.UI.WebControls.TextBox txtPostId;
        protected global::AjaxControlToolkit.FilteredTextBoxExtender ftePostId;
        protected global::System.Web.UI.WebControls.RadioButton rdbDateRange;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblDateRange;
        protected global::System.Web.UI.WebControls.TextBox txtFromDate;
        protected global::System.Web.UI.WebControls.TextBox txtToDate;
        protected global::System.Web.UI.WebControls.Button btnRetrieve;
        protected global::System.Web.UI.WebControls.HiddenField hdnIsPostBack;
        protected global::System.Web.UI.WebControls.Label lblResultHeader;
        protected global::System.Web.UI.WebControls.GridView gvForumThread;
        protected global::System.Web.UI.WebControls.HiddenField hdnThreadId;
        protected global::System.Web.UI.WebControls.Label lblThreadName;
        protected global::System.Web.UI.WebControls.GridView gvForumThreadPost;
        protected global::System.Web.UI.WebControls.HiddenField hdnPostId;
        protected Pager pgForum;
    }
}
