namespace EvlaRix.Platform.Media
{
    public partial class MediaFolderManager
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.TextBox txtNewFolder;

        protected global::System.Web.UI.WebControls.Button btnNewFolder;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvNewFolder;

        protected global::System.Web.UI.WebControls.FileUpload FileUploadMulti;

        protected global::System.Web.UI.WebControls.Button btnUpload;

        protected global::System.Web.UI.WebControls.Label lblMaxSize;

        protected global::System.Web.UI.WebControls.TreeView tvMediaFolder;

        protected global::System.Web.UI.WebControls.Button btnDeleteFolder;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFileSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnViewAll;

        protected global::System.Web.UI.WebControls.Label lblPath;

        protected global::System.Web.UI.WebControls.GridView gvFiles;

        protected global::EvlaRix.ModuleAdmin.Pager mediaPager;
    }
}
