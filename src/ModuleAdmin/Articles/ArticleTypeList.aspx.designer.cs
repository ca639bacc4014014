namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ArticleTypeList
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddArticleType;

        protected global::System.Web.UI.WebControls.HyperLink lnkChangeArticleType;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::System.Web.UI.WebControls.GridView gvArticleTypes;

        protected global::System.Web.UI.WebControls.HiddenField hdnArticleTypeId;

        protected global::System.Web.UI.WebControls.LinkButton lbtnHiddenParameter;
    }
}
