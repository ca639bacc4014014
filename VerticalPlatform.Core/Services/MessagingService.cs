using System;
using System.Web.Script.Serialization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;
using VerticalPlatform.Messaging;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Queues messages for the platform's background programs in the table queued_message: the queue's name and the message
    /// as JSON. A message that can't be queued is a MessagingException.
    /// </summary>
    public class MessagingService
    {
        /// <summary>
        /// Asks for a segment's recipient report to be made offline and its path mailed.
        /// </summary>
        public void QueueSegmentRecipientRegenerateMessage(ExcelDownloadInformation downloadInformation)
        {
            Queue("SegmentRecipientRegenerate", downloadInformation);
        }

        private static void Queue(string queueName, object message)
        {
            try
            {
                DataAccess.Execute(
                    "INSERT INTO queued_message (queue_name, message_body, created) VALUES (@queueName, @body, @created)",
                    new { queueName, body = new JavaScriptSerializer().Serialize(message), created = DateTime.UtcNow });
            }
            catch (DataException ex)
            {
                throw new MessagingException("The message could not be queued to " + queueName + ".", ex);
            }
        }
    }
}
