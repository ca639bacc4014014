namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductSharingSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox ShareViaEmail;

        protected global::System.Web.UI.WebControls.HiddenField hiddenShareViaEmail;

        protected global::System.Web.UI.WebControls.CheckBox ShareOnTwitter;

        protected global::System.Web.UI.WebControls.HiddenField hiddenShareOnTwitter;

        protected global::System.Web.UI.WebControls.CheckBox ShareOnFacebook;

        protected global::System.Web.UI.WebControls.HiddenField hiddenShareOnFacebook;

        protected global::System.Web.UI.WebControls.TextBox FacebookAppIdValue;

        protected global::System.Web.UI.WebControls.HiddenField hiddenFacebookAppId;
    }
}
