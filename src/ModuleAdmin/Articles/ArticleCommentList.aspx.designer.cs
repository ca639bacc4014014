namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ArticleCommentList
    {
        protected System.Web.UI.WebControls.Label lbArticleType;
        protected System.Web.UI.WebControls.DropDownList ddlArticleType;
        protected System.Web.UI.WebControls.Label lbArticleList;
        protected System.Web.UI.WebControls.DropDownList ddlArticleList;
        protected System.Web.UI.WebControls.CheckBox chkCommentById;
        protected System.Web.UI.WebControls.Label lblCommentById;
        protected System.Web.UI.WebControls.TextBox txtCommentId;
        protected System.Web.UI.WebControls.CheckBox chkTimeDuration;
        protected System.Web.UI.WebControls.Label lblStartDate;
        protected System.Web.UI.WebControls.TextBox txtStartDate;
        protected System.Web.UI.WebControls.Label lblEndDate;
        protected System.Web.UI.WebControls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnRetrieveComments;
        protected System.Web.UI.WebControls.GridView gvArticleComment;
        protected System.Web.UI.WebControls.Panel pnlPaging;
        protected System.Web.UI.WebControls.LinkButton lbtnStart;
        protected System.Web.UI.WebControls.LinkButton lbtnPrev;
        protected System.Web.UI.WebControls.Label lblCurrent;
        protected System.Web.UI.WebControls.LinkButton lbtnNext;
        protected System.Web.UI.WebControls.LinkButton lbtnEnd;
        protected System.Web.UI.WebControls.HiddenField hdnCommentId;
        protected System.Web.UI.WebControls.LinkButton lbtnAddComment;
    }
}
