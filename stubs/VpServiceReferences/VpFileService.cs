// Stand-in for EvlaRix.VpFileServiceReference.VpFileService, the client of the file server, on the media folder (MediaFolder).
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace EvlaRix.VpFileServiceReference
{
    public class VpFileService
    {
        /// <summary>
        /// The class names (".name" selectors) of the site's article style sheet, &lt;site code&gt;/Styles/Article.css.
        /// </summary>
        public string[] GetArticleCssClasses(string siteCode)
        {
            List<string> classes = new List<string>();
            string path = MediaFolder.GetPath(siteCode, "Styles", "Article.css");
            if (File.Exists(path))
            {
                foreach (Match match in Regex.Matches(File.ReadAllText(path), @"\.([A-Za-z_][\w-]*)"))
                {
                    if (!classes.Contains(match.Groups[1].Value))
                    {
                        classes.Add(match.Groups[1].Value);
                    }
                }
            }

            return classes.ToArray();
        }
    }
}
