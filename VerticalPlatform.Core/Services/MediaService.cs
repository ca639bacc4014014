using System.Globalization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Where the media server keeps the contents' images: their file names and addresses, and the sizes it makes of them.
    /// </summary>
    public class MediaService
    {
        /// <summary>
        /// The file name under which the media server keeps a content's uploaded image: the content's id and the extension.
        /// </summary>
        public string GetContentImageFileName(int contentId, ThumbImagesSize imageSize, string fileExtension)
        {
            return contentId.ToString(CultureInfo.InvariantCulture) + fileExtension;
        }

        /// <summary>
        /// The address of a content's image on the site's media server: media url / site code / content type id / file name.
        /// </summary>
        public string GetContentImage(Site site, ContentType contentType, string fileName)
        {
            return (site.MediaUrl ?? string.Empty).TrimEnd('/') + "/" + site.Code + "/" + ((int)contentType).ToString(CultureInfo.InvariantCulture) + "/" + fileName;
        }

        /// <summary>
        /// The sizes that the media server makes of the content type's images (table content_type_image_size).
        /// </summary>
        public ThumbImagesSize[] GetImageSizesForContentType(ContentType contentType)
        {
            return DataAccess.Query(
                "SELECT image_size_id FROM content_type_image_size WHERE content_type_id = @contentTypeId ORDER BY image_size_id",
                new { contentTypeId = (int)contentType },
                r => (ThumbImagesSize)r.Get<int>("image_size_id")).ToArray();
        }

        /// <summary>
        /// The extension of the content images that the media server makes.
        /// </summary>
        public string DefaultImageExtension
        {
            get { return ".jpg"; }
        }

        /// <summary>
        /// The address of the folder of the site's images of the content type (GetContentImage without a file name).
        /// </summary>
        public string GetContentTypeMediaPath(Site site, ContentType contentType)
        {
            return GetContentImage(site, contentType, string.Empty);
        }

        /// <summary>
        /// The width and height of the image size, as the media server makes it.
        /// </summary>
        public ImageDimensions GetImageDimensions(ThumbImagesSize size)
        {
            switch (size)
            {
                case ThumbImagesSize.Small:
                    return new ImageDimensions(100, 100);
                case ThumbImagesSize.Template:
                    return new ImageDimensions(150, 150);
                case ThumbImagesSize.Medium:
                    return new ImageDimensions(300, 300);
                default:
                    return new ImageDimensions(600, 600);
            }
        }

        /// <summary>
        /// The address of the site's folder on its media server: media url / site code /.
        /// </summary>
        public string GetSiteMediaPath(Site site)
        {
            return (site.MediaUrl ?? string.Empty).TrimEnd('/') + "/" + site.Code + "/";
        }

        /// <summary>
        /// The address of a content's own image (the file named by its id, GetContentImageFileName) on the site's media server.
        /// </summary>
        public string GetContentImage(Site site, ContentType contentType, int contentId)
        {
            return GetContentImage(site, contentType, GetContentImageFileName(contentId, ThumbImagesSize.NotSet, DefaultImageExtension));
        }

        /// <summary>
        /// True for the extension (".jpg") of an image type that the media server takes.
        /// </summary>
        public bool CheckForValidImageExtension(string fileExtension)
        {
            return PathHelper.IsAllowedImageType(fileExtension);
        }
    }
}
