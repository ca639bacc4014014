namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Where a lead stands (lead.lead_status_id): the lead management confirms the Created ones, the lead maintenance verifies the
    /// Active ones and deploys the Verified ones to their vendors (Deployed); Conflict and Deleted leads are not deployed.
    /// </summary>
    public enum LeadStatus
    {
        Created = 1,
        Confirmed = 2,
        Active = 3,
        Verified = 4,
        Conflict = 5,
        Deleted = 6,
        Deployed = 7
    }
}
