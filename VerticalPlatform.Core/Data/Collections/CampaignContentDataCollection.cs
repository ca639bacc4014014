using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignContentData entities.
    /// </summary>
    [Serializable]
    public class CampaignContentDataCollection : EntityCollection<CampaignContentData>
    {
    }
}
