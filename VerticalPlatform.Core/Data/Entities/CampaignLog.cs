using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An event of a campaign (table campaign_log), e.g. a test e-mail sent or a deployment step; Severity is INFO or ERROR.
    /// </summary>
    public class CampaignLog
    {
        public int Id { get; set; }

        public int CampaignId { get; set; }

        public DateTime Timestamp { get; set; }

        public string Severity { get; set; }

        public string Event { get; set; }

        public CampaignStatus Status { get; set; }

        public string ProviderId { get; set; }

        public string Message { get; set; }
    }
}
