using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.Helpers
{
    /// <summary>
    /// The folder (~/Temp) that keeps the files uploaded on a form until the form (e.g. a category with its image) is saved.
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
        /// A new unique file name with the extension (".jpg").
        /// </summary>
        public static string GetTemporaryFileName(string fileExtension)
        {
            return Guid.NewGuid().ToString("N") + fileExtension;
        }

        public static void SaveTemporaryFile(string fileName, byte[] contents)
        {
            string path = GetPath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, contents);
        }

        public static byte[] GetTemporaryFileContents(string fileName)
        {
            return File.ReadAllBytes(GetPath(fileName));
        }

        public static void DeleteTemporaryFile(string fileName)
        {
            File.Delete(GetPath(fileName));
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

        private static string GetPath(string fileName)
        {
            return Path.Combine(HostingEnvironment.MapPath(TemporaryFolderVirtualPath), Path.GetFileName(fileName));
        }
    }
}
