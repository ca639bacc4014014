namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class PasswordProtectedSettings
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.TextBox txtTitle;

        protected global::System.Web.UI.WebControls.HiddenField hdnTitle;

        protected global::System.Web.UI.WebControls.Label lblHtml;

        protected global::System.Web.UI.WebControls.TextBox txtMessage;

        protected global::System.Web.UI.WebControls.HiddenField hdnMessage;
    }
}
