using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The images of content items, as the media server keeps them: {MediaFolder}/{site code}/{content type id}/{content id}.{extension}
    /// (appSetting MediaFolder, a ~/ path of the site).
    /// </summary>
    public class MediaService
    {
        /// <summary>
        /// Gets the extension of the images that the site names by content id.
        /// </summary>
        public string DefaultImageExtension
        {
            get { return "jpg"; }
        }

        /// <summary>
        /// The site-relative URL (~/...) of the content item's image, or an empty string when it has none.
        /// </summary>
        public string GetContentImage(Site site, ContentType contentType, int contentId)
        {
            string folder = (ConfigurationManager.AppSettings["MediaFolder"] ?? "~/Media").TrimEnd('/') + "/" + site.Code + "/" + ((int)contentType).ToString(CultureInfo.InvariantCulture);
            string physical = HostingEnvironment.MapPath(folder);
            string id = contentId.ToString(CultureInfo.InvariantCulture);
            string file = physical != null && Directory.Exists(physical)
                ? Directory.GetFiles(physical, id + ".*").Select(Path.GetFileName).FirstOrDefault()
                : null;
            return file == null ? string.Empty : folder + "/" + file;
        }
    }
}
