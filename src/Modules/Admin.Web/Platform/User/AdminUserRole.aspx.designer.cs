namespace EvlaRix.Platform.User
{
        public partial class AdminUserRole
        {
                protected global::System.Web.UI.WebControls.HiddenField hdnRoleId;

                protected global::System.Web.UI.WebControls.TextBox txtRoleName;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvRole;

                protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
        }
}
