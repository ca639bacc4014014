// Stand-in for the platform's media and file servers (not to be had): the folder where the clients of
// EvlaRix.VpMediaServiceReference and EvlaRix.VpFileServiceReference keep the sites' media, one folder per site code.
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace EvlaRix
{
    internal static class MediaFolder
    {
        /// <summary>
        /// The folder of the appSetting VpMediaFolder (~/ is the site root), or of the site's code under it.
        /// </summary>
        public static string GetPath(string siteCode)
        {
            string path = ConfigurationManager.AppSettings["VpMediaFolder"];
            if (path.StartsWith("~/", System.StringComparison.Ordinal))
            {
                path = Path.Combine(HostingEnvironment.ApplicationPhysicalPath, path.Substring(2));
            }

            return string.IsNullOrEmpty(siteCode) ? path : Path.Combine(path, siteCode);
        }
    }
}
