// Stand-in for EvlaRix.VpMediaServiceReference.VpMediaService, the client of the media server: the uploaded images are
// written to the media folder (MediaFolder), under the site's code and the content type's id.
using System;
using System.Globalization;

namespace EvlaRix.VpMediaServiceReference
{
    public class VpMediaService : IDisposable
    {
        public Authentication AuthenticationValue { get; set; }

        /// <summary>
        /// Keeps the image as &lt;fileName&gt;&lt;extension&gt; in the content type's folder of the site.
        /// </summary>
        public void UploadContentImageWithFileNameAndExtension(string siteCode, int contentType, byte[] contents, string fileName, string extension, bool resizeImage)
        {
            MediaFolder.Write(MediaFolder.GetPath(siteCode, contentType.ToString(CultureInfo.InvariantCulture), fileName + extension), contents);
        }

        /// <summary>
        /// Keeps the image as &lt;fileName&gt;&lt;extension&gt;, and for each size as &lt;fileName&gt;_&lt;size&gt;&lt;extension&gt;.
        /// </summary>
        public void UploadContentImageWithFileNameExtensionAndSizes(string siteCode, int contentType, byte[] contents, string fileName, string extension, int[] imageSizes)
        {
            UploadContentImageWithFileNameAndExtension(siteCode, contentType, contents, fileName, extension, false);
            foreach (int size in imageSizes)
            {
                UploadContentImageWithFileNameAndExtension(siteCode, contentType, contents, fileName + "_" + size.ToString(CultureInfo.InvariantCulture), extension, false);
            }
        }

        public void Dispose()
        {
        }
    }
}
