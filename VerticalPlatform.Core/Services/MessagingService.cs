using System.Web.Script.Serialization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Queues messages to the platform's background programs (table message_queue: the kind of message and its JSON).
    /// </summary>
    public class MessagingService
    {
        /// <summary>
        /// Tells the search indexer that a content item changed.
        /// </summary>
        public void QueueSearchableDataModifiedContent(ModifiedSearchContentDataInformation modifiedContent)
        {
            Queue("SearchableDataModifiedContent", modifiedContent);
        }

        private static void Queue(string messageType, object message)
        {
            DataAccess.Execute(
                "INSERT INTO message_queue (message_type, body) VALUES (@messageType, @body)",
                new { messageType, body = new JavaScriptSerializer().Serialize(message) });
        }
    }
}
