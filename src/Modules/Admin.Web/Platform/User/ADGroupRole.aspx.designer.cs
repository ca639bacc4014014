namespace EvlaRix.Platform.User
{
        public partial class ADGroupRole
        {
                protected global::System.Web.UI.WebControls.HiddenField hdnADgroupRoleId;

                protected global::System.Web.UI.WebControls.DropDownList ddlRole;

                protected global::System.Web.UI.WebControls.DropDownList ddlSite;

                protected global::System.Web.UI.WebControls.DropDownList ddlDomainUserGroup;

                protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDomainUserGroup;

                protected global::System.Web.UI.WebControls.CheckBox chkEnabled;
        }
}
