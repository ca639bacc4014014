using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Web;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Where the media server keeps the sites' content images, and the image sizes of the content types.
    /// </summary>
    public class MediaService
    {
        private static readonly Dictionary<ThumbImagesSize, ImageDimensions> Dimensions = new Dictionary<ThumbImagesSize, ImageDimensions>
        {
            { ThumbImagesSize.Small, new ImageDimensions(100, 100) },
            { ThumbImagesSize.Template, new ImageDimensions(150, 150) },
            { ThumbImagesSize.Medium, new ImageDimensions(300, 300) },
            { ThumbImagesSize.Large, new ImageDimensions(600, 600) }
        };

        /// <summary>
        /// The extension of the content images that the media server makes.
        /// </summary>
        public string DefaultImageExtension
        {
            get { return ".jpg"; }
        }

        /// <summary>
        /// The address of the folder of the site's images of the content type: &lt;MediaFolder&gt;/&lt;site code&gt;/&lt;content type id&gt;/.
        /// </summary>
        public string GetContentTypeMediaPath(Site site, ContentType contentType)
        {
            return GetSiteMediaUrl(site.Code) + ((int)contentType).ToString(CultureInfo.InvariantCulture) + "/";
        }

        /// <summary>
        /// The sizes that the media server makes of an image of the content type.
        /// </summary>
        public ThumbImagesSize[] GetImageSizesForContentType(ContentType contentType)
        {
            return new[] { ThumbImagesSize.Small, ThumbImagesSize.Template, ThumbImagesSize.Medium, ThumbImagesSize.Large };
        }

        public ImageDimensions GetImageDimensions(ThumbImagesSize size)
        {
            return Dimensions[size];
        }

        /// <summary>
        /// The address of the site's media folder, &lt;MediaFolder&gt;/&lt;site code&gt;/ (the appSetting MediaFolder, ~/ for the site root).
        /// </summary>
        internal static string GetSiteMediaUrl(string siteCode)
        {
            string folder = ConfigurationManager.AppSettings["MediaFolder"] ?? "~/Media";
            folder = folder.StartsWith("~/", System.StringComparison.Ordinal) ? VirtualPathUtility.ToAbsolute(folder) : folder;
            return folder.TrimEnd('/') + "/" + siteCode + "/";
        }
    }
}
