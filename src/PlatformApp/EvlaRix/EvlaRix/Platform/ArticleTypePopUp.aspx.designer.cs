namespace EvlaRix.Platform
{
    public partial class ArticleTypePopUp
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlArticleType;
    }
}
