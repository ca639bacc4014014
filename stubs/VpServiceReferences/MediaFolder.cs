// Part of the stand-in for the media and file servers (EvlaRix.VpMediaServiceReference, EvlaRix.VpFileServiceReference):
// where the servers' files are kept. The appSetting MediaFolder (~/ is the site root) names the folder; a site's files are
// under <MediaFolder>/<site code>/, a content type's under <MediaFolder>/<site code>/<content type id>/.
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace EvlaRix
{
    internal static class MediaFolder
    {
        public static string GetPath(params string[] parts)
        {
            string root = ConfigurationManager.AppSettings["MediaFolder"] ?? "~/Media";
            root = root.StartsWith("~/") ? HostingEnvironment.MapPath(root) : root;
            string path = root;
            foreach (string part in parts)
            {
                path = Path.Combine(path, Path.GetFileName(part));
            }

            return path;
        }

        public static void Write(string path, byte[] contents)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, contents);
        }
    }
}
