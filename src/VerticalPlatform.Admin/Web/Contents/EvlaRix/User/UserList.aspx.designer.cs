namespace EvlaRix.Platform.User
{
    public partial class UserList
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.TextBox txtFirstName;

        protected global::System.Web.UI.WebControls.TextBox txtLastName;

        protected global::System.Web.UI.WebControls.Button btnfilter;

        protected global::System.Web.UI.WebControls.Button btnReset;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddUser;

        protected global::System.Web.UI.WebControls.GridView gvUser;

        protected global::EvlaRix.ModuleAdmin.Pager pgUserList;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Panel pnlSuperUser;

        protected global::System.Web.UI.WebControls.HyperLink lnkAddSuperUser;

        protected global::System.Web.UI.WebControls.GridView gvSuperUser;

        protected global::System.Web.UI.WebControls.Label lblSuperUserMessage;
    }
}
