// Stand-in for the media server client (EvlaRix.VpMediaServiceReference.VpMediaService): the media server can't be
// had, so the client keeps the files itself in MediaFolder: <site code>/<content type id>/<file>, the images that the
// image manager saves for one content in <site code>/<content type id>/<content id>/, and the folders that the media
// site manager makes anywhere under a site's folder. Each call checks the token of AuthenticationValue (MediaSiteAuthToken).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Services.Protocols;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using File = System.IO.File;

namespace EvlaRix.VpMediaServiceReference
{
    public class VpMediaService : IDisposable
    {
        /// <summary>
        /// The entries of a folder that a listing without a search text looks at.
        /// </summary>
        private const int FirstEntries = 1000;

        /// <summary>
        /// The width of each image size that an upload with resizing makes; the height keeps the image's proportions.
        /// </summary>
        private static readonly Dictionary<ThumbImagesSize, int> SizeWidths = new Dictionary<ThumbImagesSize, int>
        {
            { ThumbImagesSize.Small, 100 },
            { ThumbImagesSize.Medium, 200 },
            { ThumbImagesSize.Large, 400 }
        };

        public Authentication AuthenticationValue { get; set; }

        /// <summary>
        /// Keeps a content's image as &lt;fileName&gt;&lt;extension&gt; in the folder of the site and content type, a thumbnail under the
        /// extension of the images that the media server makes (MediaService.DefaultImageExtension), which the pages show.
        /// </summary>
        public void UploadContentImageWithFileNameAndExtension(string siteCode, int contentType, byte[] bytes, string fileName, string extension, bool isThumbnail)
        {
            this.Write(siteCode, contentType, fileName + (isThumbnail ? ServiceFactory.CreateService<MediaService>().DefaultImageExtension : extension), bytes);
        }

        /// <summary>
        /// Keeps a media file of the content type under its own name.
        /// </summary>
        public void UploadContentTypeMediaFile(string siteCode, int contentType, byte[] bytes, string fileName)
        {
            this.Write(siteCode, contentType, Path.GetFileName(fileName), bytes);
        }

        /// <summary>
        /// Copies the images of one content (files named after its id) to another content.
        /// </summary>
        public void CopyContentImages(string siteCode, ContentTypes fromContentType, int fromContentId, ContentTypes toContentType, int toContentId)
        {
            string from = this.GetFolder(siteCode, (int)fromContentType);
            if (!Directory.Exists(from))
            {
                return;
            }

            string to = this.GetFolder(siteCode, (int)toContentType);
            Directory.CreateDirectory(to);
            string prefix = fromContentId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            foreach (string file in Directory.GetFiles(from, prefix + "*"))
            {
                string name = Path.GetFileName(file);
                if (name.Length == prefix.Length || !char.IsDigit(name[prefix.Length]))
                {
                    File.Copy(file, Path.Combine(to, toContentId.ToString(System.Globalization.CultureInfo.InvariantCulture) + name.Substring(prefix.Length)), true);
                }
            }
        }

        /// <summary>
        /// Copies the images of one content to another content, the content types given by their values.
        /// </summary>
        public void CopyContentImages(string siteCode, int fromContentType, int fromContentId, int toContentType, int toContentId)
        {
            this.CopyContentImages(siteCode, (ContentTypes)fromContentType, fromContentId, (ContentTypes)toContentType, toContentId);
        }

        /// <summary>
        /// Keeps a content's image as &lt;fileName&gt;&lt;extension&gt;, and for each size as &lt;fileName&gt;_&lt;size&gt;&lt;extension&gt;.
        /// </summary>
        public void UploadContentImageWithFileNameExtensionAndSizes(string siteCode, int contentType, byte[] bytes, string fileName, string extension, int[] imageSizes)
        {
            this.Write(siteCode, contentType, fileName + extension, bytes);
            foreach (int size in imageSizes)
            {
                this.Write(siteCode, contentType, fileName + "_" + size.ToString(System.Globalization.CultureInfo.InvariantCulture) + extension, bytes);
            }
        }

        public void Dispose()
        {
        }

        public MediaPathEntry[] GetDirectories(string path)
        {
            this.Authenticate();
            return MediaFolder.GetEntries(path, true, null);
        }

        /// <summary>
        /// The folder's files whose names hold the text (without one, among its first 1000), from the page on.
        /// </summary>
        public MediaPathInfo GetFilteredFiles(string path, int pageSize, int pageNumber, string search)
        {
            return this.Filter(MediaFolder.GetEntries(path, false, search), pageSize, pageNumber, search);
        }

        /// <summary>
        /// The folder's sub-folders whose names hold the text (without one, among its first 1000), from the page on.
        /// </summary>
        public MediaPathInfo GetFilteredFolders(string path, int pageSize, int pageNumber, string search)
        {
            return this.Filter(MediaFolder.GetEntries(path, true, search), pageSize, pageNumber, search);
        }

        public void CreateDirectory(string path)
        {
            this.Authenticate();
            Directory.CreateDirectory(MediaFolder.GetPath(path));
        }

        public void DeleteDirectory(string path)
        {
            this.Authenticate();
            Directory.Delete(MediaFolder.GetPath(path), true);
        }

        public void DeleteFile(string path)
        {
            this.Authenticate();
            File.Delete(MediaFolder.GetPath(path));
        }

        public void RenameFile(string oldPath, string newPath)
        {
            this.Authenticate();
            File.Move(MediaFolder.GetPath(oldPath), MediaFolder.GetPath(newPath));
        }

        public void UploadFile(byte[] bytes, string fileName, string path)
        {
            this.Authenticate();
            MediaFolder.WriteFile(Path.Combine(path, fileName), bytes);
        }

        /// <summary>
        /// Keeps an image as &lt;contentName&gt;&lt;extension&gt; in the folder; with resize, also the sizes of the content type.
        /// </summary>
        public void UploadImageFile(byte[] bytes, string contentName, string extension, string path, bool resize, int contentType)
        {
            this.UploadFile(bytes, contentName + extension, path);
            if (resize)
            {
                MakeImageSizes(Path.Combine(path, contentName + extension), contentType);
            }
        }

        /// <summary>
        /// Unpacks a zip file into the folder; with resize, also makes the sizes of the content type of each image in it.
        /// </summary>
        public void UploadZipFileAndExtractMedia(string path, byte[] bytes, bool resize, int contentType)
        {
            this.Authenticate();
            foreach (string file in MediaFolder.Extract(path, bytes))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (resize && (extension == ".jpg" || extension == ".jpeg" || extension == ".png" || extension == ".gif"))
                {
                    MakeImageSizes(file, contentType);
                }
            }
        }

        /// <summary>
        /// The addresses (under the media url) of a content's images: those named by its id and those of its own folder.
        /// </summary>
        public string[] GetContentImageList(string siteCode, int contentType, int contentId, string mediaUrl)
        {
            this.Authenticate();
            string typePath = Path.Combine(siteCode, contentType.ToString(CultureInfo.InvariantCulture));
            string id = contentId.ToString(CultureInfo.InvariantCulture);
            IEnumerable<string> images = MediaFolder.GetEntries(typePath, false, id)
                .Where(file => file.Name.StartsWith(id, StringComparison.Ordinal) && (file.Name.Length == id.Length || !char.IsDigit(file.Name[id.Length])))
                .Concat(MediaFolder.GetEntries(Path.Combine(typePath, id), false, null))
                .Select(file => file.Path);
            return images.Select(image => (mediaUrl ?? string.Empty).TrimEnd('/') + "/" + image.Replace('\\', '/')).ToArray();
        }

        public void UploadImageToContentFolder(string siteCode, int contentType, int contentId, string fileName, byte[] bytes)
        {
            this.Write(siteCode, contentType, Path.Combine(contentId.ToString(CultureInfo.InvariantCulture), Path.GetFileName(fileName)), bytes);
        }

        /// <summary>
        /// Deletes an image of the content's own folder; false when there is none of that name.
        /// </summary>
        public bool DeleteImageFromContentFolder(string siteCode, int contentType, int contentId, string fileName)
        {
            this.Authenticate();
            string file = Path.Combine(this.GetFolder(siteCode, contentType), contentId.ToString(CultureInfo.InvariantCulture), Path.GetFileName(fileName));
            bool found = File.Exists(file);
            File.Delete(file);
            return found;
        }

        /// <summary>
        /// Beside an image &lt;name&gt;&lt;extension&gt;, the content type's image sizes as &lt;name&gt;_&lt;size&gt;&lt;extension&gt;.
        /// </summary>
        private static void MakeImageSizes(string path, int contentType)
        {
            string file = MediaFolder.GetPath(path);
            foreach (ThumbImagesSize size in ServiceFactory.CreateService<MediaService>().GetImageSizesForContentType((ContentType)contentType))
            {
                int width;
                if (SizeWidths.TryGetValue(size, out width))
                {
                    using (Image image = Image.FromFile(file))
                    using (Bitmap sized = new Bitmap(image, width, Math.Max(1, image.Height * width / image.Width)))
                    {
                        sized.Save(Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_" + size.ToString().ToLowerInvariant() + Path.GetExtension(file)), image.RawFormat);
                    }
                }
            }
        }

        private MediaPathInfo Filter(MediaPathEntry[] entries, int pageSize, int pageNumber, string search)
        {
            this.Authenticate();
            IEnumerable<MediaPathEntry> found = string.IsNullOrEmpty(search) ? entries.Take(FirstEntries) : entries;
            MediaPathEntry[] items = found.ToArray();
            return new MediaPathInfo { MediaItems = items.Skip((pageNumber - 1) * pageSize).ToArray(), TotalCount = items.Length };
        }

        private void Authenticate()
        {
            string token = System.Configuration.ConfigurationManager.AppSettings["MediaSiteAuthToken"];
            if (this.AuthenticationValue == null || string.IsNullOrEmpty(token) || this.AuthenticationValue.Token != token)
            {
                throw new SoapException("Not authenticated.", SoapException.ClientFaultCode);
            }
        }

        private void Write(string siteCode, int contentType, string fileName, byte[] bytes)
        {
            this.Authenticate();
            MediaFolder.WriteFile(Path.Combine(this.GetFolder(siteCode, contentType), fileName), bytes);
        }

        private string GetFolder(string siteCode, int contentType)
        {
            return Path.Combine(MediaFolder.GetPath(siteCode), contentType.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Keeps a content's image as &lt;content id&gt;.jpg in the folder of the site and content type, with the content type's
        /// image sizes when createSizes is set.
        /// </summary>
        public void UploadContentImage(string siteCode, int contentType, int contentId, byte[] bytes, bool createSizes)
        {
            this.Write(siteCode, contentType, ContentImageName(contentId), bytes);
            if (createSizes)
            {
                MakeImageSizes(Path.Combine(siteCode, contentType.ToString(CultureInfo.InvariantCulture), ContentImageName(contentId)), contentType);
            }
        }

        /// <summary>
        /// Makes the content type's image sizes of a content's image, when it has one.
        /// </summary>
        public void CreateStandardContentImageSizes(string siteCode, int contentType, int contentId)
        {
            this.Authenticate();
            string path = Path.Combine(siteCode, contentType.ToString(CultureInfo.InvariantCulture), ContentImageName(contentId));
            if (File.Exists(MediaFolder.GetPath(path)))
            {
                MakeImageSizes(path, contentType);
            }
        }

        private static string ContentImageName(int contentId)
        {
            return contentId.ToString(CultureInfo.InvariantCulture) + ".jpg";
        }

        /// <summary>
        /// What the folder holds: its sub-folders, files and their bytes (with those of its sub-folders).
        /// </summary>
        public string GetDirectoryInfo(string path)
        {
            this.Authenticate();
            DirectoryInfo folder = new DirectoryInfo(MediaFolder.GetPath(path));
            FileInfo[] files = folder.GetFiles("*", System.IO.SearchOption.AllDirectories);
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "{0} folders, {1} files, {2} bytes",
                folder.GetDirectories("*", System.IO.SearchOption.AllDirectories).Length,
                files.Length,
                files.Sum(file => file.Length));
        }
    }
}
