using System.Web.Script.Serialization;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;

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
    }
}
