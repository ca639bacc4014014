using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An address that a campaign is sent to (table campaign_recipient), of a site, with what became of its e-mail;
    /// CampaignIds are the site's campaigns that wait to be sent to it.
    /// </summary>
    public class CampaignRecipient
    {
        public CampaignRecipient()
        {
            this.CampaignIds = new List<int>();
        }

        public int Id { get; set; }

        public int CampaignId { get; set; }

        public int SiteId { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public CampaignRecipientStatus Status { get; set; }

        public List<int> CampaignIds { get; private set; }
    }
}
