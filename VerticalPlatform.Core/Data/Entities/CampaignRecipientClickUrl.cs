namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A link of a campaign's e-mail that a recipient clicked (table campaign_recipient_click_url).
    /// </summary>
    public class CampaignRecipientClickUrl
    {
        public int Id { get; set; }

        public int CampaignRecipientId { get; set; }

        public string ClickUrl { get; set; }
    }
}
