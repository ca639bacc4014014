namespace EvlaRix.Platform.Media
{
    public partial class MediaSiteManager
    {
        protected global::System.Web.UI.WebControls.Label lblHeader;

        protected global::System.Web.UI.WebControls.TreeView tvMediaSite;

        protected global::System.Web.UI.WebControls.Label lblFilePath;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFileSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnViewAll;

        protected global::System.Web.UI.WebControls.Button TabFiles;

        protected global::System.Web.UI.WebControls.Button TabFolders;

        protected global::System.Web.UI.WebControls.MultiView MainView;

        protected global::System.Web.UI.WebControls.View VwFiles;

        protected global::System.Web.UI.WebControls.GridView gvFiles;

        protected global::EvlaRix.ModuleAdmin.MediaPager mediaPager;

        protected global::System.Web.UI.WebControls.View VwFolder;

        protected global::System.Web.UI.WebControls.GridView gvFolders;

        protected global::EvlaRix.ModuleAdmin.MediaPager mediaFolderPager;

        protected global::System.Web.UI.WebControls.FileUpload FileUploadMulti;

        protected global::System.Web.UI.WebControls.CheckBox chkResizeImage;

        protected global::System.Web.UI.WebControls.Button btnUpload;

        protected global::System.Web.UI.WebControls.Label lblMaxSize;

        protected global::System.Web.UI.WebControls.TextBox txtFolderName;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Button btnCreateFolder;

        protected global::System.Web.UI.WebControls.Button btnDeleteFolder;
    }
}
