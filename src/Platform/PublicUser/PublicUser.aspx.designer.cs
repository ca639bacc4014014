namespace EvlaRix.Platform.PublicUser
{
    public partial class PublicUser
    {
        /// <summary>
        /// lblPublicUser control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblPublicUser;

        /// <summary>
        /// txtEmail control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        /// <summary>
        /// emailAddressValidator control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CustomValidator emailAddressValidator;

        /// <summary>
        /// txtPassword control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        /// <summary>
        /// rfvPassword control.
        /// </summary>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPassword;

        /// <summary>
        /// revPassword control.
        /// </summary>
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revPassword;

        /// <summary>
        /// txtPasswordConfirm control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtPasswordConfirm;

        /// <summary>
        /// rfvPasswordConfirm control.
        /// </summary>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPasswordConfirm;

        /// <summary>
        /// cvConfirmPassword control.
        /// </summary>
        protected global::System.Web.UI.WebControls.CompareValidator cvConfirmPassword;

        /// <summary>
        /// btnOk control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnOk;
    }
}
