using System.IO;
using System.Web;

namespace EvlaRix.Helpers
{
    /// <summary>
    /// The folder (~/Temp) that keeps the files uploaded on a form until the form is saved.
    /// </summary>
    public static class FileUploadHelper
    {
        private const string TemporaryFolderVirtualPath = "~/Temp";

        /// <summary>
        /// Deletes every file of the temporary folder.
        /// </summary>
        public static void ClearTemporaryFolder()
        {
            DirectoryInfo folder = new DirectoryInfo(HttpContext.Current.Server.MapPath(TemporaryFolderVirtualPath));
            if (folder.Exists)
            {
                foreach (FileInfo file in folder.GetFiles())
                {
                    file.Delete();
                }
            }
        }
    }
}
