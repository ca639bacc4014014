using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A list of CampaignUserInformation items.
    /// </summary>
    public class CampaignUserInformationCollection : List<CampaignUserInformation>
    {
    }
}
