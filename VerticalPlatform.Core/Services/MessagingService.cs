using System.Web.Script.Serialization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;
using VerticalPlatform.Messaging;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Web.Dto.Vendor;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Queues messages to the platform's background programs (table message_queue: the kind of message and its JSON).
    /// A message that can't be queued is a MessagingException.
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

        /// <summary>
        /// Asks for a segment's recipient report to be made offline and its path mailed.
        /// </summary>
        public void QueueSegmentRecipientRegenerateMessage(ExcelDownloadInformation downloadInformation)
        {
            Queue("SegmentRecipientRegenerate", downloadInformation);
        }

        private static void Queue(string messageType, object message)
        {
            try
            {
                DataAccess.Execute(
                    "INSERT INTO message_queue (message_type, body) VALUES (@messageType, @body)",
                    new { messageType, body = new JavaScriptSerializer().Serialize(message) });
            }
            catch (DataException ex)
            {
                throw new MessagingException("The message could not be queued as " + messageType + ".", ex);
            }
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

        /// <summary>
        /// Asks for a vendor's products to be enabled or disabled with the vendor (a vendor with many products).
        /// </summary>
        public void QueueToggleVendorAssociatedProductEnabledStatusMessage(ToggleVendorEnabledStatusInformation toggleVendorEnabledStatusInformation)
        {
            Queue("ToggleVendorAssociatedProductEnabledStatus", toggleVendorEnabledStatusInformation);
        }

        /// <summary>
        /// Asks for all the products of the association's vendor to be associated with its article.
        /// </summary>
        public void QueueAssociateVendorAllProductsToArticle(ContentToContent contentToContent)
        {
            Queue("AssociateVendorAllProductsToArticle", contentToContent);
        }

        /// <summary>
        /// Asks for a vendor's products to take the settings of one of its settings templates.
        /// </summary>
        public void QueueUpdateAllProductsWithVendorSettingsTemplateInformation(UpdateAllProductsWithVendorSettingsTemplateInformation information)
        {
            Queue("UpdateAllProductsWithVendorSettingsTemplate", information);
        }
    }
}
