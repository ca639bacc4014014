namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ArticleList
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl hdrArticleList;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMenue;
        protected System.Web.UI.WebControls.LinkButton lbtnActiveArticles;
        protected System.Web.UI.WebControls.LinkButton lbtnArchivedArticles;
        protected System.Web.UI.WebControls.PlaceHolder cphArticlesControl;
    }
}
