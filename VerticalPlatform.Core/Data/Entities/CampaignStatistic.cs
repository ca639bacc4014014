namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a deployed campaign's e-mails did (table campaign_statistic).
    /// </summary>
    public class CampaignStatistic
    {
        public int Id { get; set; }

        public int CampaignId { get; set; }

        public int EmailsSent { get; set; }

        public int Opens { get; set; }

        public int Clicks { get; set; }

        public int Unsubscribes { get; set; }

        public int SoftBounces { get; set; }

        public int HardBounces { get; set; }
    }
}
