using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignUser entities.
    /// </summary>
    public class CampaignUserCollection : List<CampaignUser>
    {
    }
}
