namespace EvlaRix.Platform.User
{
    public partial class UserPermissions
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.GridView gvUserRolePermissions;

        protected global::System.Web.UI.WebControls.Button btnBack;
    }
}
