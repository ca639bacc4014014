// Stand-in for the platform's media and file servers (not to be had): the folder where the clients of
// EvlaRix.VpMediaServiceReference and EvlaRix.VpFileServiceReference keep the sites' media, one folder per site code.
// The paths that the clients hand out and take are relative to that folder, with the media server's separator '\'.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web.Hosting;

namespace EvlaRix
{
    internal static class MediaFolder
    {
        /// <summary>
        /// The folder of the appSetting VpMediaFolder (~/ is the site root), or of a path under it (a site's code).
        /// </summary>
        public static string GetPath(string siteCode)
        {
            string path = ConfigurationManager.AppSettings["VpMediaFolder"];
            if (path.StartsWith("~/", System.StringComparison.Ordinal))
            {
                path = Path.Combine(HostingEnvironment.ApplicationPhysicalPath, path.Substring(2));
            }

            return string.IsNullOrEmpty(siteCode) ? path : Path.Combine(path, siteCode.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// The sub-folders (folders true) or the files of a folder whose names hold the text (all without one), by name.
        /// </summary>
        public static MediaPathEntry[] GetEntries(string path, bool folders, string search)
        {
            string folder = GetPath(path);
            if (!Directory.Exists(folder))
            {
                return new MediaPathEntry[0];
            }

            return (folders ? Directory.GetDirectories(folder) : Directory.GetFiles(folder))
                .Select(Path.GetFileName)
                .Where(name => string.IsNullOrEmpty(search) || name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
                .Select(name => new MediaPathEntry { Name = name, Path = string.IsNullOrEmpty(path) ? name : path + "\\" + name })
                .ToArray();
        }

        public static void WriteFile(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(GetPath(path)));
            File.WriteAllBytes(GetPath(path), bytes);
        }

        /// <summary>
        /// Unpacks a zip file's folders and files into the folder; the paths of the files.
        /// </summary>
        public static List<string> Extract(string path, byte[] zip)
        {
            List<string> files = new List<string>();
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string entryPath = Path.Combine(path, entry.FullName.TrimEnd('/'));
                    if (entry.FullName.EndsWith("/", StringComparison.Ordinal))
                    {
                        Directory.CreateDirectory(GetPath(entryPath));
                        continue;
                    }

                    using (Stream stream = entry.Open())
                    using (MemoryStream bytes = new MemoryStream())
                    {
                        stream.CopyTo(bytes);
                        WriteFile(entryPath, bytes.ToArray());
                    }

                    files.Add(entryPath);
                }
            }

            return files;
        }
    }
}
