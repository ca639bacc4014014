using System.Data;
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
        private const string FileColumns = "SELECT file_id, site_id, file_name, mime_type, enabled FROM file";

        /// <summary>
        /// The file, or null.
        /// </summary>
        public File GetFile(int fileId)
        {
            return DataAccess.QuerySingle(FileColumns + " WHERE file_id = @fileId", new { fileId }, ReadFile);
        }

        public FileCollection GetFilesBySiteId(int siteId)
        {
            FileCollection files = new FileCollection();
            files.AddRange(DataAccess.Query(FileColumns + " WHERE site_id = @siteId ORDER BY file_name", new { siteId }, ReadFile));
            return files;
        }

        /// <summary>
        /// Adds (Id 0) or updates the file.
        /// </summary>
        public void SaveFile(File file)
        {
            var args = new { id = file.Id, siteId = file.SiteId, fileName = file.FileName, mimeType = file.MimeType, enabled = file.Enabled };
            if (file.Id > 0)
            {
                DataAccess.Execute("UPDATE file SET file_name = @fileName, mime_type = @mimeType, enabled = @enabled WHERE file_id = @id", args);
            }
            else
            {
                file.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO file (site_id, file_name, mime_type, enabled) VALUES (@siteId, @fileName, @mimeType, @enabled) RETURNING file_id", args);
            }
        }

        private static File ReadFile(IDataRecord record)
        {
            return new File
            {
                Id = record.Get<int>("file_id"),
                SiteId = record.Get<int>("site_id"),
                FileName = record.Get<string>("file_name"),
                MimeType = record.Get<string>("mime_type"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// At most count of the site's files whose names start with the text, by name.
        /// </summary>
        public FileCollection GetFilteredFiles(int siteId, string text, int count)
        {
            FileCollection files = new FileCollection();
            files.AddRange(DataAccess.Query(FileColumns + " WHERE site_id = @siteId AND file_name ILIKE @text || '%' ORDER BY file_name LIMIT @count", new { siteId, text, count }, ReadFile));
            return files;
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's files by name, with the count of all.
        /// </summary>
        public FileCollection GetFilesWithPaging(int siteId, int pageIndex, int pageSize)
        {
            FileCollection files = new FileCollection();
            files.AddRange(DataAccess.Query(
                FileColumns + " WHERE site_id = @siteId ORDER BY file_name, file_id OFFSET @skip LIMIT @take",
                new { siteId, skip = System.Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize },
                ReadFile));
            files.TotalCount = System.Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM file WHERE site_id = @siteId", new { siteId }));
            return files;
        }

        /// <summary>
        /// At most pageSize of the site's files whose names start with the text (any case).
        /// </summary>
        public FileCollection GetFilesLikeFileName(int siteId, string fileName, int pageSize)
        {
            return this.GetFilteredFiles(siteId, fileName ?? string.Empty, pageSize);
        }
    }
}
