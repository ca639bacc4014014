namespace EvlaRix.ModuleAdmin.Category
{
    public partial class EditCategoryRelationship
    {
        protected global::System.Web.UI.WebControls.Literal ltlMessage;

        protected global::System.Web.UI.HtmlControls.HtmlTable categoryLinkDetails;

        protected global::System.Web.UI.WebControls.CheckBox hidden;

        protected global::System.Web.UI.WebControls.TextBox jumpPageDisplayName;
    }
}
