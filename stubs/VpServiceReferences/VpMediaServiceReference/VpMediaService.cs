// Stand-in for the media server client (EvlaRix.VpMediaServiceReference.VpMediaService): the media server can't be
// had, so the client keeps the files itself in MediaFolder: <site code>/<content type id>/<file>.
using System;
using System.IO;
using System.Web.Services.Protocols;

namespace EvlaRix.VpMediaServiceReference
{
    public class VpMediaService : IDisposable
    {
        public Authentication AuthenticationValue { get; set; }

        /// <summary>
        /// Keeps a content's image as &lt;fileName&gt;&lt;extension&gt; in the folder of the site and content type.
        /// </summary>
        public void UploadContentImageWithFileNameAndExtension(string siteCode, int contentType, byte[] bytes, string fileName, string extension, bool isThumbnail)
        {
            this.Write(siteCode, contentType, fileName + extension, bytes);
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

        private void Write(string siteCode, int contentType, string fileName, byte[] bytes)
        {
            string token = System.Configuration.ConfigurationManager.AppSettings["MediaSiteAuthToken"];
            if (this.AuthenticationValue == null || string.IsNullOrEmpty(token) || this.AuthenticationValue.Token != token)
            {
                throw new SoapException("Not authenticated.", SoapException.ClientFaultCode);
            }

            string folder = this.GetFolder(siteCode, contentType);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName), bytes);
        }

        private string GetFolder(string siteCode, int contentType)
        {
            return Path.Combine(MediaFolder.GetPath(siteCode), contentType.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
