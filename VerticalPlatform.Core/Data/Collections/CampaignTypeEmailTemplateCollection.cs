using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CampaignTypeEmailTemplate entities.
    /// </summary>
    public class CampaignTypeEmailTemplateCollection : List<CampaignTypeEmailTemplate>
    {
    }
}
