namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A segment that a campaign sends to (table campaign_segment).
    /// </summary>
    public class CampaignSegment
    {
        public int Id { get; set; }

        public int CampaignId { get; set; }

        public int SegmentId { get; set; }

        public bool Enabled { get; set; }
    }
}
