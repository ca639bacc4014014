namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ChangeArticleType
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlOldArticleType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvOldArticleType;

        protected global::System.Web.UI.WebControls.DropDownList ddlOldArticleTemplate;

        protected global::System.Web.UI.WebControls.DropDownList ddlNewArticleType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvNewArticleType;

        protected global::System.Web.UI.WebControls.DropDownList ddlNewArticleTemplate;

        protected global::System.Web.UI.WebControls.TextBox txtArticle;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.GridView gvArticles;
    }
}
