/*
 * Reads and writes the rows behind admin-site messages, each user's copy of a message, named
 * settings and metadata, each method running a single SQL statement through DataAccess. A message
 * reaches a user only through a user_application_message row, which SaveUserApplicationMessage
 * upserts and GetApplicationMessagesForUser joins against. Deleting a message and deleting the
 * users' copies of it are separate calls. Rows become entities through the two shared readers, or
 * through an inline mapper when a query selects fewer columns. The lead form import is handed on
 * to LeadService.
 */
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Application messages shown to admin users, and the application's named settings.
    /// </summary>
    public class ApplicationService
    {
        /// <summary>
        /// Prefix for every query read by ReadApplicationMessage, which needs all nine of these
        /// columns; callers append their own WHERE clause.
        /// </summary>
        private const string MessageColumns =
            "SELECT application_message_id, site_id, application_type_id, message_type_id, message_text, show, enabled, start_date, end_date " +
            "FROM application_message";

        /// <summary>
        /// The enabled admin site (ADMINWEB) messages given to the user, shown (not closed) and within their dates.
        /// </summary>
        public ApplicationMessageCollection GetApplicationMessagesForUser(int userId)
        {
            ApplicationMessageCollection messages = new ApplicationMessageCollection();
            // Selects only four columns, so it maps rows inline rather than with
            // ReadApplicationMessage, and SiteId, Show, Enabled and the dates keep their defaults.
            // Both the user's copy and the message must be enabled, and the copy must still be
            // shown. A null start or end date is replaced by current_date, so a message without
            // dates is always in range, and BETWEEN includes both end days. current_date is the
            // database's date.
            messages.AddRange(DataAccess.Query(
                "SELECT m.application_message_id, m.application_type_id, m.message_type_id, m.message_text FROM application_message m " +
                "JOIN user_application_message um ON um.application_message_id = m.application_message_id " +
                "WHERE um.user_id = @userId AND um.enabled AND um.show AND m.enabled AND m.application_type_id = @adminWeb " +
                "AND current_date BETWEEN COALESCE(m.start_date, current_date) AND COALESCE(m.end_date, current_date) " +
                "ORDER BY m.application_message_id",
                new { userId, adminWeb = (int)ApplicationType.ADMINWEB },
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
            // Looks up by exact name; Modified is read as a non-nullable DateTime.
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
            // Only the enabled flag filters, so messages of every application type and site are
            // returned, including ones outside their dates, ordered by id. No parameters are
            // needed, so null is passed.
            messages.AddRange(DataAccess.Query(MessageColumns + " WHERE enabled ORDER BY application_message_id", null, ReadApplicationMessage));
            return messages;
        }

        /// <summary>
        /// Gives the message to the user, or updates the user's copy of it.
        /// </summary>
        public void SaveUserApplicationMessage(UserApplicationMessage userApplicationMessage)
        {
            // Upsert on the (user_id, application_message_id) pair: a first save inserts the copy,
            // and a later one only overwrites show and enabled. Saving with Show false therefore
            // hides the message from that user without removing the row. PostgreSQL's ON CONFLICT
            // with this target needs a unique constraint on the pair.
            DataAccess.Execute(
                "INSERT INTO user_application_message (user_id, application_message_id, show, enabled) VALUES (@userId, @messageId, @show, @enabled) " +
                "ON CONFLICT (user_id, application_message_id) DO UPDATE SET show = EXCLUDED.show, enabled = EXCLUDED.enabled",
                new { userId = userApplicationMessage.UserId, messageId = userApplicationMessage.MessageId, show = userApplicationMessage.Show, enabled = userApplicationMessage.Enabled });
        }

        /// <summary>
        /// The message, or null.
        /// </summary>
        public ApplicationMessage GetApplicationMessage(int messageId)
        {
            return DataAccess.QuerySingle(MessageColumns + " WHERE application_message_id = @messageId", new { messageId }, ReadApplicationMessage);
        }

        /// <summary>
        /// Adds the message (its Id is set) or updates it.
        /// </summary>
        public void SaveApplicationMessage(ApplicationMessage message)
        {
            // One argument object serves both statements. Enums are cast to int to match the
            // integer columns, and property names become the @-parameters, so @Id is simply unused
            // by the INSERT.
            object args = new
            {
                message.Id,
                message.SiteId,
                applicationType = (int)message.ApplicationType,
                messageType = (int)message.MessageType,
                message.MessageText,
                message.Show,
                message.Enabled,
                message.StartDate,
                message.EndDate
            };
            // Only an Id of exactly 0 inserts; any other value, negative ones included, goes to
            // the UPDATE, which changes no row when the id is not found.
            if (message.Id == 0)
            {
                // RETURNING gives the generated key, which is written back into message.Id so the
                // caller's object refers to the new row; the unboxing cast expects the scalar to
                // be an int.
                message.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO application_message (site_id, application_type_id, message_type_id, message_text, show, enabled, start_date, end_date) " +
                    "VALUES (@SiteId, @applicationType, @messageType, @MessageText, @Show, @Enabled, @StartDate, @EndDate) RETURNING application_message_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE application_message SET site_id = @SiteId, application_type_id = @applicationType, message_type_id = @messageType, " +
                    "message_text = @MessageText, show = @Show, enabled = @Enabled, start_date = @StartDate, end_date = @EndDate WHERE application_message_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Removes only the message row; the users' copies are removed by
        /// DeleteUserApplicationMessagesForMessage.
        /// </summary>
        public void DeleteApplicationMessage(int messageId)
        {
            DataAccess.Execute("DELETE FROM application_message WHERE application_message_id = @messageId", new { messageId });
        }

        /// <summary>
        /// Takes the message from every user it was given to.
        /// </summary>
        public void DeleteUserApplicationMessagesForMessage(int messageId)
        {
            DataAccess.Execute("DELETE FROM user_application_message WHERE application_message_id = @messageId", new { messageId });
        }

        /// <summary>
        /// The user's copy of the message, or null.
        /// </summary>
        public UserApplicationMessage GetUserApplicationMessage(int userId, int messageId)
        {
            return DataAccess.QuerySingle(
                "SELECT user_application_message_id, user_id, application_message_id, show, enabled FROM user_application_message " +
                "WHERE user_id = @userId AND application_message_id = @messageId",
                new { userId, messageId },
                r => new UserApplicationMessage
                {
                    Id = r.Get<int>("user_application_message_id"),
                    UserId = r.Get<int>("user_id"),
                    MessageId = r.Get<int>("application_message_id"),
                    Show = r.Get<bool>("show"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        public ApplicationSettingCollection GetApplicationSettings()
        {
            ApplicationSettingCollection settings = new ApplicationSettingCollection();
            // Returns disabled settings as well, sorted by name.
            settings.AddRange(DataAccess.Query("SELECT setting_name, setting_value, enabled FROM application_setting ORDER BY setting_name", null, ReadApplicationSetting));
            return settings;
        }

        /// <summary>
        /// The setting of the name, or null.
        /// </summary>
        public ApplicationSetting GetApplicationSetting(string name)
        {
            return DataAccess.QuerySingle(
                "SELECT setting_name, setting_value, enabled FROM application_setting WHERE setting_name = @name", new { name }, ReadApplicationSetting);
        }

        /// <summary>
        /// Adds the setting, or sets the value of the setting of its name.
        /// </summary>
        public void SaveApplicationSetting(ApplicationSetting setting)
        {
            // Upsert keyed on setting_name: a new name inserts a row, and an existing one gets its
            // value and enabled flag overwritten.
            DataAccess.Execute(
                "INSERT INTO application_setting (setting_name, setting_value, enabled) VALUES (@Name, @Value, @Enabled) " +
                "ON CONFLICT (setting_name) DO UPDATE SET setting_value = EXCLUDED.setting_value, enabled = EXCLUDED.enabled",
                new { setting.Name, setting.Value, setting.Enabled });
        }

        /// <summary>
        /// Row mapper for queries built on MessageColumns; site_id and both dates are read as
        /// nullable, and the record must hold all nine columns.
        /// </summary>
        private static ApplicationMessage ReadApplicationMessage(System.Data.IDataRecord record)
        {
            return new ApplicationMessage
            {
                Id = record.Get<int>("application_message_id"),
                SiteId = record.Get<int?>("site_id"),
                ApplicationType = (ApplicationType)record.Get<int>("application_type_id"),
                MessageType = (MessageType)record.Get<int>("message_type_id"),
                MessageText = record.Get<string>("message_text"),
                Show = record.Get<bool>("show"),
                Enabled = record.Get<bool>("enabled"),
                StartDate = record.Get<System.DateTime?>("start_date"),
                EndDate = record.Get<System.DateTime?>("end_date")
            };
        }

        /// <summary>
        /// Row mapper shared by the list query and the single-setting query, which both select
        /// these three columns.
        /// </summary>
        private static ApplicationSetting ReadApplicationSetting(System.Data.IDataRecord record)
        {
            return new ApplicationSetting
            {
                Name = record.Get<string>("setting_name"),
                Value = record.Get<string>("setting_value"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// Makes the content's lead form of the lead type (for logged-in users or not) a copy of the application's lead form.
        /// </summary>
        public void ImportLeadFormFromApplicationLevel(int leadTypeId, ContentType contentType, int contentId, int siteId, bool isForLoggedInUser)
        {
            // The service is created through ServiceFactory. The application-level form matching
            // isForLoggedInUser is fetched first and passed in as the source of the copy.
            LeadService leadService = ServiceFactory.CreateService<LeadService>();
            leadService.CopyLeadForm(leadService.GetApplicationLeadForm(isForLoggedInUser), siteId, leadTypeId, contentType, contentId, isForLoggedInUser);
        }
    }
}
