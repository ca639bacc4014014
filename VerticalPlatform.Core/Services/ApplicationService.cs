using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Application messages shown to admin users.
    /// </summary>
    public class ApplicationService
    {
        /// <summary>
        /// The enabled messages given to the user, shown and within their dates.
        /// </summary>
        public ApplicationMessageCollection GetApplicationMessagesForUser(int userId)
        {
            ApplicationMessageCollection messages = new ApplicationMessageCollection();
            messages.AddRange(DataAccess.Query(
                "SELECT m.application_message_id, m.application_type_id, m.message_type_id, m.message_text FROM application_message m " +
                "JOIN user_application_message um ON um.application_message_id = m.application_message_id " +
                "WHERE um.user_id = @userId AND um.enabled AND um.show AND m.enabled " +
                "AND current_date BETWEEN COALESCE(m.start_date, current_date) AND COALESCE(m.end_date, current_date) " +
                "ORDER BY m.application_message_id",
                new { userId },
                r => new ApplicationMessage
                {
                    Id = r.Get<int>("application_message_id"),
                    ApplicationType = (ApplicationType)r.Get<int>("application_type_id"),
                    MessageType = (MessageType)r.Get<int>("message_type_id"),
                    MessageText = r.Get<string>("message_text")
                }));
            return messages;
        }

        /// <summary>
        /// The named value about the database (table metadata), or null.
        /// </summary>
        public Metadata GetMetadata(string name)
        {
            return DataAccess.QuerySingle(
                "SELECT metadata_name, metadata_value, modified FROM metadata WHERE metadata_name = @name",
                new { name },
                r => new Metadata { Name = r.Get<string>("metadata_name"), Value = r.Get<string>("metadata_value"), Modified = r.Get<System.DateTime>("modified") });
        }

        /// <summary>
        /// Every enabled message, for one site or all sites.
        /// </summary>
        public ApplicationMessageCollection GetAllApplicationMessages()
        {
            ApplicationMessageCollection messages = new ApplicationMessageCollection();
            messages.AddRange(DataAccess.Query(
                "SELECT application_message_id, site_id, application_type_id, message_type_id, message_text, show FROM application_message " +
                "WHERE enabled ORDER BY application_message_id",
                null,
                r => new ApplicationMessage
                {
                    Id = r.Get<int>("application_message_id"),
                    SiteId = r.Get<int?>("site_id"),
                    ApplicationType = (ApplicationType)r.Get<int>("application_type_id"),
                    MessageType = (MessageType)r.Get<int>("message_type_id"),
                    MessageText = r.Get<string>("message_text"),
                    Show = r.Get<bool>("show")
                }));
            return messages;
        }

        /// <summary>
        /// Gives the message to the user, or updates the user's copy of it.
        /// </summary>
        public void SaveUserApplicationMessage(UserApplicationMessage userApplicationMessage)
        {
            DataAccess.Execute(
                "INSERT INTO user_application_message (user_id, application_message_id, show, enabled) VALUES (@userId, @messageId, @show, @enabled) " +
                "ON CONFLICT (user_id, application_message_id) DO UPDATE SET show = EXCLUDED.show, enabled = EXCLUDED.enabled",
                new { userId = userApplicationMessage.UserId, messageId = userApplicationMessage.MessageId, show = userApplicationMessage.Show, enabled = userApplicationMessage.Enabled });
        }

        /// <summary>
        /// The application setting of the name, or null.
        /// </summary>
        public ApplicationSetting GetApplicationSetting(string name)
        {
            return DataAccess.QuerySingle(
                "SELECT setting_name, setting_value FROM application_setting WHERE setting_name = @name",
                new { name },
                r => new ApplicationSetting { Name = r.Get<string>("setting_name"), Value = r.Get<string>("setting_value") });
        }
    }
}
