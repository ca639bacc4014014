using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.Helpers
{
    /// <summary>
    /// Uploaded files kept in ~/TemporaryFiles until the item they belong to is saved (e.g. a category's image).
    /// </summary>
    public static class FileUploadHelper
    {
        private const string TemporaryFolder = "~/TemporaryFiles";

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
        /// The file's ~/ path, with a query that makes a browser load it again.
        /// </summary>
        public static string GetTemporaryFileVirtualPathCacheBusted(string fileName)
        {
            return PathHelper.CacheBust(TemporaryFolder + "/" + fileName);
        }

        private static string GetPath(string fileName)
        {
            return Path.Combine(HostingEnvironment.MapPath(TemporaryFolder), Path.GetFileName(fileName));
        }
    }
}
