namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A site's kind of bulk e-mail campaign (table campaign_type).
    /// </summary>
    public class CampaignType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }
    }
}
