namespace EvlaRix.Platform.User
{
    public partial class PasswordReset
    {
        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPassword;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator passwordComplexityValidator;

        protected global::System.Web.UI.WebControls.TextBox txtConfirmPassword;

        protected global::System.Web.UI.WebControls.CompareValidator cvPassword;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvConfirmPassword;
    }
}
