// Stand-in for the media server's client (EvlaRix.VpMediaServiceReference.VpMediaService): instead of sending an image to the
// media server it keeps it in the folder that the appSetting MediaFolder names (~/ is the site root), as
// {site code}/{content type id}/{content id or file name}.{extension of the image's format}, where the site serves it.
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace EvlaRix.VpMediaServiceReference
{
    public class VpMediaService : IDisposable
    {
        public Authentication AuthenticationValue { get; set; }

        public void UploadContentImage(string siteCode, int contentTypeId, int contentId, byte[] contents, bool resize)
        {
            Save(siteCode, contentTypeId, contentId.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + GetExtension(contents), contents);
        }

        /// <summary>
        /// Keeps the image under the given name and extension; the media server would also make the given sizes of it.
        /// </summary>
        public void UploadContentImageWithFileNameExtensionAndSizes(string siteCode, int contentTypeId, byte[] contents, string fileName, string extension, int[] sizes)
        {
            Save(siteCode, contentTypeId, fileName + "." + extension.TrimStart('.'), contents);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The folder of a content type's images: MediaFolder/{site code}/{content type id}.
        /// </summary>
        public static string GetFolder(string siteCode, int contentTypeId)
        {
            string folder = ConfigurationManager.AppSettings["MediaFolder"] ?? "~/Media";
            if (folder.StartsWith("~/", StringComparison.Ordinal))
            {
                folder = Path.Combine(HostingEnvironment.ApplicationPhysicalPath, folder.Substring(2));
            }

            return Path.Combine(folder, siteCode ?? string.Empty, contentTypeId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static void Save(string siteCode, int contentTypeId, string fileName, byte[] contents)
        {
            string folder = GetFolder(siteCode, contentTypeId);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName), contents);
        }

        private static string GetExtension(byte[] contents)
        {
            if (contents.Length > 3 && contents[0] == 0x89 && contents[1] == 0x50)
            {
                return "png";
            }

            if (contents.Length > 3 && contents[0] == 0x47 && contents[1] == 0x49)
            {
                return "gif";
            }

            return "jpg";
        }
    }
}
