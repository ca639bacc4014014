using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignTypeContentGroup entities.
    /// </summary>
    public class CampaignTypeContentGroupCollection : List<CampaignTypeContentGroup>
    {
    }
}
