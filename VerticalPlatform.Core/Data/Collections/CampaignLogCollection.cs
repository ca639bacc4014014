using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignLog entities.
    /// </summary>
    public class CampaignLogCollection : List<CampaignLog>
    {
    }
}
