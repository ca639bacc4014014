using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignContent entities.
    /// </summary>
    public class CampaignContentCollection : List<CampaignContent>
    {
    }
}
