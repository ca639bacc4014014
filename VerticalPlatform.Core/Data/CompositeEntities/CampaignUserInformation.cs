using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An owner of a campaign with its admin user.
    /// </summary>
    public class CampaignUserInformation
    {
        public CampaignUser CampaignUser { get; set; }

        public User User { get; set; }
    }
}
