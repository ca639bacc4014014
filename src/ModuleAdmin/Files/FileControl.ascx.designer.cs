namespace EvlaRix.ModuleAdmin.Files
{
    public partial class FileControl
    {
        protected global::System.Web.UI.WebControls.TextBox txtFileName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFileName;

        protected global::System.Web.UI.WebControls.TextBox txtMimeType;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvMimeType;

        protected global::System.Web.UI.WebControls.CheckBox chkEnabled;

        protected global::System.Web.UI.WebControls.Label lblMessage;
    }
}
