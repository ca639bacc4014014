namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ForumThreadPostListSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkEnablePagingOnTop;

        protected global::System.Web.UI.WebControls.HiddenField hdnEnablePagingOnTop;

        protected global::System.Web.UI.WebControls.TextBox txtNumberOfPostsPerPage;

        protected global::System.Web.UI.WebControls.HiddenField hdnNoOfPostsPerPage;

        protected global::System.Web.UI.WebControls.CompareValidator cpvNumberOfPostsPerPage;

        protected global::System.Web.UI.WebControls.CheckBox chkSorting;

        protected global::System.Web.UI.WebControls.HiddenField hdnSorting;
    }
}
