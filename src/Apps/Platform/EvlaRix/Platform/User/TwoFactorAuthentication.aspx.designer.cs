namespace EvlaRix.Platform.User
{
    public partial class TwoFactorAuthentication
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.HyperLink lnkConfigureAuthenticatorApp;
        protected global::System.Web.UI.WebControls.Button btnDisableTwoFactorAuth;
    }
}
