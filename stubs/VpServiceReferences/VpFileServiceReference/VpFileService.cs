// Stand-in for the file server client (EvlaRix.VpFileServiceReference.VpFileService): the file server of the public
// sites can't be had, so the client answers for it on this machine: its folders are those of MediaFolder, and its
// configuration is the one this site runs with (the public sites share the platform's settings and database).
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Reflection;
using System.Text.RegularExpressions;
using VerticalPlatform.Core;

namespace EvlaRix.VpFileServiceReference
{
    public class VpFileService
    {
        /// <summary>
        /// Creates the media folder of a new site.
        /// </summary>
        public void CreateMediaFolder(string siteCode)
        {
            Directory.CreateDirectory(MediaFolder.GetPath(siteCode));
        }

        /// <summary>
        /// The class names (".name" selectors) of the site's article style sheet, &lt;site folder&gt;/Styles/Article.css.
        /// </summary>
        public string[] GetArticleCssClasses(string siteCode)
        {
            string path = Path.Combine(MediaFolder.GetPath(siteCode), "Styles", "Article.css");
            if (!File.Exists(path))
            {
                return new string[0];
            }

            return Regex.Matches(File.ReadAllText(path), @"\.([A-Za-z_][\w-]*)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();
        }

        public ConfigInformation GetConfigurations()
        {
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            string connectionString = ConfigurationManager.ConnectionStrings["VerticalPlatform"].ConnectionString;
            return new ConfigInformation
            {
                Version = ConfigurationManager.AppSettings["Version"],
                SmtpServer = smtp.DeliveryMethod == System.Net.Mail.SmtpDeliveryMethod.Network ? smtp.Network.Host : smtp.SpecifiedPickupDirectory.PickupDirectoryLocation,
                LastModified = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location).ToString(CultureInfo.InvariantCulture),
                InterceptionEnabled = ConfigurationManager.AppSettings["InterceptionEnabled"],
                ElasticSearchServerUrl = ConfigurationManager.AppSettings["VerticalPlatform.ElasticSearch.SearchProvider.ServerAddress"] + ":" + ConfigurationManager.AppSettings["VerticalPlatform.ElasticSearch.SearchProvider.ServerPort"],
                Database = SecurityManager.Encrypt(Regex.Match(connectionString, @"Initial Catalog=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value)
            };
        }

        public MediaPathEntry[] GetDirectories(string path)
        {
            return MediaFolder.GetEntries(path, true, null);
        }

        /// <summary>
        /// A page of the folder's files whose names hold the text; no items past the last page.
        /// </summary>
        public MediaPathInfo GetFilteredFiles(string path, int pageSize, int pageNumber, string search)
        {
            MediaPathEntry[] files = MediaFolder.GetEntries(path, false, search);
            MediaPathEntry[] page = files.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToArray();
            return new MediaPathInfo { MediaItems = page.Length > 0 ? page : null, TotalCount = files.Length };
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(MediaFolder.GetPath(path));
        }

        public void DeleteDirectory(string path)
        {
            Directory.Delete(MediaFolder.GetPath(path), true);
        }

        public void DeleteFile(string path)
        {
            File.Delete(MediaFolder.GetPath(path));
        }

        public void RenameFile(string oldPath, string newPath)
        {
            File.Move(MediaFolder.GetPath(oldPath), MediaFolder.GetPath(newPath));
        }

        public void UploadFile(byte[] bytes, string fileName, string path)
        {
            MediaFolder.WriteFile(Path.Combine(path, fileName), bytes);
        }

        public void UploadZipFileAndExtractMedia(string path, byte[] bytes)
        {
            MediaFolder.Extract(path, bytes);
        }

        /// <summary>
        /// The file's bytes, or null when there is no such file.
        /// </summary>
        public byte[] GetFile(string path)
        {
            return File.Exists(MediaFolder.GetPath(path)) ? File.ReadAllBytes(MediaFolder.GetPath(path)) : null;
        }
    }
}
