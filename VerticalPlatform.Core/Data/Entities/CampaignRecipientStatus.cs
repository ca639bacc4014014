namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What became of a campaign's e-mail to a recipient (campaign_recipient.status_id).
    /// </summary>
    public enum CampaignRecipientStatus
    {
        PendingToSend = 1,
        Processing = 2,
        Sent = 3,
        Open = 4,
        Opened = Open,
        Click = 5,
        Unsubscribed = 6,
        SoftBounced = 7,
        HardBounced = 8
    }
}
