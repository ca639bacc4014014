using System.Collections.Specialized;
using System.Globalization;
using VerticalPlatform.BulkEmail.Interfaces;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// Hands a campaign to its campaign type's e-mail provider: its sender, subject and processed contents, for the subscribers
    /// of its site's list who have the campaign's interest (its id).
    /// </summary>
    public static class BulkEmailProviderHelper
    {
        /// <summary>
        /// Creates or updates the campaign at the provider; gives its provider campaign id.
        /// </summary>
        public static string UpdateCampaignOnProvider(Campaign campaign)
        {
            BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
            CampaignType campaignType = bulkEmailService.GetCampaignType(campaign.CampaignTypeId);
            ProviderCampaign providerCampaign = new ProviderCampaign
            {
                ProviderCampaignId = campaign.ProviderCampaignId,
                ListId = bulkEmailService.GetBulkEmailList(campaign.SiteId, campaignType.EmailProvider).ProviderListId,
                Interest = campaign.Id.ToString(CultureInfo.InvariantCulture),
                Name = campaign.Name,
                FromName = campaign.FromName,
                FromEmail = campaign.FromEmail,
                Subject = campaign.Subject
            };
            try
            {
                providerCampaign.HtmlContent = bulkEmailService.ProcessHtmlTemplate(campaign.Id);
                providerCampaign.TextContent = campaign.TextTemplateId.HasValue ? bulkEmailService.ProcessTextTemplate(campaign.Id) : null;
            }
            catch (ServiceException ex)
            {
                throw new BulkEmailConfigurationException("The campaign's content can't be made: " + ex.Message);
            }

            return GetProvider(campaignType).GetCampaignManager().SaveCampaign(providerCampaign);
        }

        /// <summary>
        /// Updates the campaign at the provider with its latest contents before it is scheduled.
        /// </summary>
        public static string UpdateCampaignOnProviderBeforeScheduling(Campaign campaign)
        {
            string providerCampaignId = UpdateCampaignOnProvider(campaign);
            campaign.ProviderCampaignId = providerCampaignId;
            ServiceFactory.CreateService<BulkEmailService>().LogCampaignEvent(campaign, CampaignLogEvent.UpdatedOnBulkEmailProvider, "Updated before scheduling");
            return providerCampaignId;
        }

        /// <summary>
        /// Takes the campaign back from the provider, as it was before it reached the status.
        /// </summary>
        public static void RollbackCampaignOnProvider(Campaign campaign, CampaignStatus status)
        {
            if (!string.IsNullOrEmpty(campaign.ProviderCampaignId))
            {
                CampaignType campaignType = ServiceFactory.CreateService<BulkEmailService>().GetCampaignType(campaign.CampaignTypeId);
                GetProvider(campaignType).GetCampaignManager().DeleteCampaign(campaign.ProviderCampaignId);
            }
        }

        /// <summary>
        /// Has the provider send the campaign's e-mail to the addresses as a test.
        /// </summary>
        public static void SendTestEmailsThroughProvider(Campaign campaign, StringCollection emails)
        {
            CampaignType campaignType = ServiceFactory.CreateService<BulkEmailService>().GetCampaignType(campaign.CampaignTypeId);
            GetProvider(campaignType).GetCampaignManager().SendTestEmails(campaign.ProviderCampaignId, emails);
        }

        private static IBulkEmailProvider GetProvider(CampaignType campaignType)
        {
            return BulkEmailFactory.GetProvider(campaignType.EmailProvider, EmailHelper.GetProviderParameters(campaignType.EmailProvider));
        }
    }
}
