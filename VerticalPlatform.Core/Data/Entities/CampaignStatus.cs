namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The states of a bulk e-mail campaign (campaign.campaign_status_id). The status dialog names the values 1 to 9 itself;
    /// the add campaign dialog and the campaign list name some of them otherwise: each group is one value.
    /// </summary>
    public enum CampaignStatus
    {
        Unknown = 0,
        New = 1,
        InProgress = New,
        Ready = New,
        Draft = 2,
        Submitted = Draft,
        Waiting = Draft,
        MaterialsReceived = 3,
        Verifying = MaterialsReceived,
        Approved = 4,
        NeedsApproval = Approved,
        Deploying = 5,
        PublishAndDeploy = Deploying,
        Sending = Deploying,
        ScheduledToDeploy = 6,
        Scheduled = ScheduledToDeploy,
        TestCampaignSending = 7,
        Archived = 8,
        Deleted = 9,
        OnHold = 10,
        Cancelled = 11,
        Sent = 12,
        Deployed = Sent,
        Completed = Sent,
        Processed = 13,
        DesignGenerated = 14,
        Certification = 15,
        Finalized = 16,
        Sending_Cancelled = 17,
        Sending_Error = 18
    }
}
