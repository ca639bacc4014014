using System;
using System.Web.Script.Serialization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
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
        /// Asks for an Excel download (a category's product template or report) to be made offline and its path mailed.
        /// </summary>
        public void QueueExcelDownloadInformation(ExcelDownloadInformation downloadInformation)
        {
            Queue("ExcelDownload", downloadInformation);
        }

        /// <summary>
        /// Asks for the upload of a Rapid task's file (a product template) to the staging products.
        /// </summary>
        public void QueueProductStagingUpload(int taskId)
        {
            Queue("ProductStagingUpload", new { TaskId = taskId });
        }

        /// <summary>
        /// Asks for a search group's options report to be made offline and mailed.
        /// </summary>
        public void QueueSearchOptionsReportDownloadInformation(ExcelDownloadInformation downloadInformation)
        {
            Queue("SearchOptionsReportDownload", downloadInformation);
        }

        /// <summary>
        /// Tells the search indexer that searchable content changed.
        /// </summary>
        public void QueueSearchableDataModifiedContent(ModifiedSearchContentDataInformation information)
        {
            Queue("SearchableDataModifiedContent", information);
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
