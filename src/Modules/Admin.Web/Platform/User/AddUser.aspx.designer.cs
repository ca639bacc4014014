namespace EvlaRix.Platform.User
{
        public partial class AddUser
        {
                protected global::System.Web.UI.WebControls.TextBox txtUsername;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvUserName;

                protected global::System.Web.UI.WebControls.RegularExpressionValidator revUserName;

                protected global::System.Web.UI.WebControls.TextBox txtPassword;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPassword;

                protected global::System.Web.UI.WebControls.RegularExpressionValidator passwordComplexityValidator;

                protected global::System.Web.UI.WebControls.TextBox txtConfirmPassword;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvConfirmPassword;

                protected global::System.Web.UI.WebControls.CompareValidator cvConfirmPassword;

                protected global::System.Web.UI.WebControls.DropDownList ddlSalutation;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSalutation;

                protected global::System.Web.UI.WebControls.TextBox txtFirstName;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFirstName;

                protected global::System.Web.UI.WebControls.TextBox txtLastName;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvLastName;

                protected global::System.Web.UI.WebControls.TextBox txtEmail;

                protected global::System.Web.UI.WebControls.CustomValidator emailAddressValidator;

                protected global::System.Web.UI.WebControls.DropDownList ddlCountry;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCountry;

                protected global::System.Web.UI.HtmlControls.HtmlTableRow trRole;

                protected global::System.Web.UI.WebControls.CheckBoxList chkRoles;

                protected global::System.Web.UI.WebControls.CustomValidator cvRoles;
        }
}
