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

        /// <summary>
        /// The address of a file of the temporary folder, with a query string that changes with the file so that a browser
        /// doesn't show an older copy.
        /// </summary>
        public static string GetTemporaryFileVirtualPathCacheBusted(string fileName)
        {
            string path = TemporaryFolderVirtualPath + "/" + Path.GetFileName(fileName);
            FileInfo file = new FileInfo(HttpContext.Current.Server.MapPath(path));
            return VirtualPathUtility.ToAbsolute(path) + "?v=" + (file.Exists ? file.LastWriteTimeUtc.Ticks : 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
