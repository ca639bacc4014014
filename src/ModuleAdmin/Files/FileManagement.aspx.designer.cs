namespace EvlaRix.ModuleAdmin.Files
{
    public partial class FileManagement
    {
        protected global::System.Web.UI.WebControls.HyperLink lnkAddFile;

        protected global::System.Web.UI.WebControls.GridView gvFile;
    }
}
