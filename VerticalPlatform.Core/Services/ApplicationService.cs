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
    }
}
