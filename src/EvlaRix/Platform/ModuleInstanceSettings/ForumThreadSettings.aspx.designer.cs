namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ForumThreadSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox chkEnablePagingOnTop;

        protected global::System.Web.UI.WebControls.HiddenField hdnEnablePagingOnTop;

        protected global::System.Web.UI.WebControls.TextBox txtNumberOfThreadsPerPage;

        protected global::System.Web.UI.WebControls.HiddenField hdnNoOfThreadsPerPage;

        protected global::System.Web.UI.WebControls.CompareValidator cpvNumberOfThreadsPerPage;
    }
}
