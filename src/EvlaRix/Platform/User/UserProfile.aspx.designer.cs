namespace EvlaRix.Platform.User
{
    public partial class UserProfile
    {
        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.DropDownList ddlSalutation;

        protected global::System.Web.UI.WebControls.TextBox txtFirstName;

        protected global::System.Web.UI.WebControls.TextBox txtLastName;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.TextBox txtAddressLine1;

        protected global::System.Web.UI.WebControls.TextBox txtAddressLine2;

        protected global::System.Web.UI.WebControls.TextBox txtCity;

        protected global::System.Web.UI.WebControls.TextBox txtState;

        protected global::System.Web.UI.WebControls.TextBox txtPostal;

        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;

        protected global::System.Web.UI.WebControls.TextBox txtInstitution;

        protected global::System.Web.UI.WebControls.TextBox txtPhone;

        protected global::System.Web.UI.WebControls.HyperLink lnkResetPassword;
    }
}
