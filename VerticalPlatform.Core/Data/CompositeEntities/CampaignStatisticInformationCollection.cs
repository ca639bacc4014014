using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A list of CampaignStatisticInformation items.
    /// </summary>
    public class CampaignStatisticInformationCollection : List<CampaignStatisticInformation>
    {
        /// <summary>
        /// The count of all the items of a paged query (this list holds one page), or null.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
