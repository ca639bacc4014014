using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// URLs (table url): the links of advertisement slots, the external URLs of categories and the rest.
    /// </summary>
    public class UrlService
    {
        private const string UrlColumns = "SELECT url_id, url_name, url_text, url_type_id, new_window FROM url";

        /// <summary>
        /// The URL, or null.
        /// </summary>
        public Url GetUrlByUrlId(int urlId)
        {
            return DataAccess.QuerySingle(UrlColumns + " WHERE url_id = @urlId", new { urlId }, ReadUrl);
        }

        /// <summary>
        /// Adds (Id 0) or updates the URL.
        /// </summary>
        public void SaveUrl(Url url)
        {
            object args = new { id = url.Id, name = url.UrlName, text = url.UrlText, type = (int)url.UrlTypeId, newWindow = url.NewWindow };
            if (url.Id == 0)
            {
                url.Id = (int)DataAccess.ExecuteScalar("INSERT INTO url (url_name, url_text, url_type_id, new_window) VALUES (@name, @text, @type, @newWindow) RETURNING url_id", args);
            }
            else
            {
                DataAccess.Execute("UPDATE url SET url_name = @name, url_text = @text, url_type_id = @type, new_window = @newWindow WHERE url_id = @id", args);
            }
        }

        /// <summary>
        /// Deletes the URL; a category that links to it stops linking.
        /// </summary>
        public void DeleteUrl(int urlId)
        {
            DataAccess.Execute("UPDATE category SET url_id = NULL WHERE url_id = @urlId; DELETE FROM url WHERE url_id = @urlId", new { urlId });
        }

        private static Url ReadUrl(IDataRecord record)
        {
            return new Url
            {
                Id = record.Get<int>("url_id"),
                UrlName = record.Get<string>("url_name"),
                UrlText = record.Get<string>("url_text"),
                UrlTypeId = (UrlType)record.Get<int>("url_type_id"),
                NewWindow = record.Get<bool>("new_window")
            };
        }

        /// <summary>
        /// The URL whose address is urlName, or null.
        /// </summary>
        public Url GetUrlByUrlName(string urlName)
        {
            return DataAccess.QuerySingle(UrlColumns + " WHERE url_text = @urlName ORDER BY url_id LIMIT 1", new { urlName = (urlName ?? string.Empty).Trim() }, ReadUrl);
        }
    }
}
