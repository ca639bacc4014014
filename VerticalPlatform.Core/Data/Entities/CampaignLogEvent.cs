namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a campaign log entry tells (campaign_log.event); Error and the failures are logged with the severity ERROR.
    /// </summary>
    public enum CampaignLogEvent
    {
        Create = 1,
        Update = 2,
        Updated = Update,
        StatusChanged = 3,
        Deleted = 4,
        CampaignRestored = 5,
        TestEmailSent = 6,
        TestEmailSendingFailed = 7,
        UpdatedOnBulkEmailProvider = 8,
        UserSynchronizationCompleted = 9,
        CampaignLocked = 10,
        CampaignScheduled = 11,
        CampaignDeploymentFailed = 12,
        Error = 13,
        Failed = Error
    }
}
