namespace EvlaRix.Platform
{
    public partial class PageList
    {
        protected global::System.Web.UI.WebControls.HiddenField hdnPageId;

        protected global::System.Web.UI.WebControls.Button btnAddPage;

        protected global::System.Web.UI.WebControls.Button btnAddSpecificPage;

        protected global::System.Web.UI.WebControls.Button btnEdit;

        protected global::System.Web.UI.WebControls.HyperLink cloneButton;

        protected global::System.Web.UI.WebControls.Button btnDelete;
    }
}
