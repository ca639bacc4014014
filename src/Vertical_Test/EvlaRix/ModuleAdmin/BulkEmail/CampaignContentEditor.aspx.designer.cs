namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignContentEditor
    {
        protected global::System.Web.UI.ScriptManagerProxy ScriptManagerProxy;

        protected global::System.Web.UI.WebControls.HiddenField hdnArticleSpecificCssClasses;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlPane;

        protected global::System.Web.UI.WebControls.DropDownList ddlCodeSnippets;

        protected global::System.Web.UI.WebControls.HyperLink lnkBack;

        protected global::System.Web.UI.WebControls.HiddenField hdnPaneContent;
    }
}
