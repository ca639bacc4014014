namespace EvlaRix.Platform.PublicUser
{
    public partial class PublicUserList
    {
        protected global::System.Web.UI.WebControls.Label lblPublicUser;

        protected global::System.Web.UI.WebControls.TextBox txtPublicUserSearch;

        protected global::System.Web.UI.WebControls.Button btnPublicUserSearch;

        protected global::System.Web.UI.WebControls.Button btnPublicUserSearchAll;

        protected global::System.Web.UI.WebControls.GridView gvUserList;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::EvlaRix.ModuleAdmin.Pager publicUserPager;
    }
}
