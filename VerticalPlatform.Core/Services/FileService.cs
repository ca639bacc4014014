using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The files of the sites.
    /// </summary>
    public class FileService
    {
        /// <summary>
        /// At most count of the site's files whose names start with the text, by name.
        /// </summary>
        public FileCollection GetFilteredFiles(int siteId, string text, int count)
        {
            FileCollection files = new FileCollection();
            files.AddRange(DataAccess.Query(
                "SELECT file_id, site_id, file_name, enabled FROM file WHERE site_id = @siteId AND file_name ILIKE @text || '%' ORDER BY file_name LIMIT @count",
                new { siteId, text, count },
                r => new File { Id = r.Get<int>("file_id"), SiteId = r.Get<int>("site_id"), FileName = r.Get<string>("file_name"), Enabled = r.Get<bool>("enabled") }));
            return files;
        }

        /// <summary>
        /// The file, or null.
        /// </summary>
        public File GetFile(int fileId)
        {
            return DataAccess.QuerySingle(
                "SELECT file_id, site_id, file_name, enabled FROM file WHERE file_id = @fileId",
                new { fileId },
                r => new File { Id = r.Get<int>("file_id"), SiteId = r.Get<int>("site_id"), FileName = r.Get<string>("file_name"), Enabled = r.Get<bool>("enabled") });
        }
    }
}
