using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignSegment entities.
    /// </summary>
    public class CampaignSegmentCollection : List<CampaignSegment>
    {
    }
}
