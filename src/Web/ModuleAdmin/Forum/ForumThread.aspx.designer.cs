namespace EvlaRix.ModuleAdmin.Forum
{
    public partial class ForumThread
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.DropDownList ddlTopicList;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddForumThread;

        protected global::System.Web.UI.WebControls.HiddenField hdnForumThreadId;

        protected global::System.Web.UI.WebControls.GridView gvForumThread;

        protected Pager pgForum;
    }
}
