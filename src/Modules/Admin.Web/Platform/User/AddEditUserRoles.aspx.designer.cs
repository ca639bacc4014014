namespace EvlaRix.Platform.User
{
        public partial class AddEditUserRoles
        {
                protected global::System.Web.UI.WebControls.Label lblHeader;

                protected global::System.Web.UI.WebControls.HyperLink lnkAdd;

                protected global::System.Web.UI.WebControls.GridView gvUserRolesList;
        }
}
