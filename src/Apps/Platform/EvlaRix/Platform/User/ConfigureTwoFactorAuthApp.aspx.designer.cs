namespace EvlaRix.Platform.User
{
    public partial class ConfigureTwoFactorAuthApp
    {
        protected global::System.Web.UI.WebControls.HiddenField hdnSecretKey;
        protected global::System.Web.UI.WebControls.Label lblManualSetupCode;
        protected global::System.Web.UI.WebControls.Image imgQrCode;
        protected global::System.Web.UI.WebControls.TextBox txtVerificationCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    }
}
