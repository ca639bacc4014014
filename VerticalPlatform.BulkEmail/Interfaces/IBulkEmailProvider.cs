namespace VerticalPlatform.BulkEmail.Interfaces
{
    /// <summary>
    /// An e-mail provider that keeps the sites' mailing lists and sends their campaigns.
    /// </summary>
    public interface IBulkEmailProvider
    {
        string GetProviderName();

        IMailingListManager GetMailingListManager();

        ICampaignManager GetCampaignManager();

        IScheduleManager GetScheduleManager();
    }
}
