namespace EvlaRix.Platform.Site
{
    public partial class RegistrationEmailView
    {
        protected global::System.Web.UI.WebControls.PlaceHolder emailTemplatePlaceholder;
    }
}
