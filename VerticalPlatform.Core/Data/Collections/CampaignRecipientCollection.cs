using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignRecipient entities.
    /// </summary>
    public class CampaignRecipientCollection : List<CampaignRecipient>
    {
    }
}
