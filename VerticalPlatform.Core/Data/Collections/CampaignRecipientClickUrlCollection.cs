using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignRecipientClickUrl entities.
    /// </summary>
    public class CampaignRecipientClickUrlCollection : List<CampaignRecipientClickUrl>
    {
    }
}
