namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The states of a bulk e-mail campaign (campaign.campaign_status_id).
    /// </summary>
    public enum CampaignStatus
    {
        Unknown = 0,
        New = 1,
        Draft = 2,
        InProgress = 3,
        MaterialsReceived = 4,
        DesignGenerated = 5,
        Submitted = 6,
        NeedsApproval = 7,
        Approved = 8,
        Certification = 9,
        Finalized = 10,
        Ready = 11,
        Waiting = 12,
        Verifying = 13,
        Scheduled = 14,
        ScheduledToDeploy = 15,
        PublishAndDeploy = 16,
        Deploying = 17,
        Sending = 18,
        TestCampaignSending = 19,
        Sent = 20,
        Deployed = 21,
        Processed = 22,
        Completed = 23,
        OnHold = 24,
        Cancelled = 25,
        Archived = 26,
        Deleted = 27
    }
}
