namespace EvlaRix.Platform.Site
{
    public partial class RegistrationEmailDesigner
    {
        protected global::System.Web.UI.WebControls.TextBox emailTemplate;

        protected global::System.Web.UI.WebControls.Button saveButton;

        protected global::System.Web.UI.WebControls.Button cancelButton;
    }
}
