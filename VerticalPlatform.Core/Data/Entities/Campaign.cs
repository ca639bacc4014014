namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A bulk e-mail campaign of a campaign type (table campaign).
    /// </summary>
    public class Campaign
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int CampaignTypeId { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }
    }
}
