using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// External URLs (table url), e.g. the URL that a category links to instead of its own page.
    /// </summary>
    public class UrlService
    {
        /// <summary>
        /// The URL, or null.
        /// </summary>
        public Url GetUrl(int urlId)
        {
            return DataAccess.QuerySingle(
                "SELECT url_id, url_name, url_text, url_type_id, new_window FROM url WHERE url_id = @urlId",
                new { urlId },
                r => new Url
                {
                    Id = r.Get<int>("url_id"),
                    UrlName = r.Get<string>("url_name"),
                    UrlText = r.Get<string>("url_text"),
                    UrlTypeId = (UrlType)r.Get<int>("url_type_id"),
                    NewWindow = r.Get<bool>("new_window")
                });
        }

        /// <summary>
        /// Inserts the URL (Id 0; Id is set to the new row's) or updates it.
        /// </summary>
        public void SaveUrl(Url url)
        {
            var args = new { url.Id, url.UrlName, url.UrlText, UrlTypeId = (int)url.UrlTypeId, url.NewWindow };
            if (url.Id == 0)
            {
                url.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO url (url_name, url_text, url_type_id, new_window) VALUES (@UrlName, @UrlText, @UrlTypeId, @NewWindow) RETURNING url_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE url SET url_name = @UrlName, url_text = @UrlText, url_type_id = @UrlTypeId, new_window = @NewWindow WHERE url_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Deletes the URL; the categories that link to it stop linking.
        /// </summary>
        public void DeleteUrl(int urlId)
        {
            DataAccess.Execute("UPDATE category SET url_id = NULL WHERE url_id = @urlId; DELETE FROM url WHERE url_id = @urlId", new { urlId });
        }
    }
}
