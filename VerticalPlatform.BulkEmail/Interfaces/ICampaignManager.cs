using System.Collections.Specialized;

namespace VerticalPlatform.BulkEmail.Interfaces
{
    /// <summary>
    /// The campaigns that a provider keeps.
    /// </summary>
    public interface ICampaignManager
    {
        /// <summary>
        /// Creates the campaign (no ProviderCampaignId) or updates it; gives its provider campaign id.
        /// </summary>
        string SaveCampaign(ProviderCampaign campaign);

        void DeleteCampaign(string providerCampaignId);

        /// <summary>
        /// Sends the campaign's e-mail to the addresses as a test.
        /// </summary>
        void SendTestEmails(string providerCampaignId, StringCollection emails);
    }
}
