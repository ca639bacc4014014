namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An owner of a campaign (table campaign_user): an admin user.
    /// </summary>
    public class CampaignUser
    {
        public int Id { get; set; }

        public int CampaignId { get; set; }

        public int UserId { get; set; }

        public bool Enabled { get; set; }
    }
}
