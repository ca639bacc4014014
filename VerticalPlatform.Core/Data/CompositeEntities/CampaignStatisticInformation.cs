using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A deployed campaign's statistics as the bulk e-mail report shows them: its campaign and type, deployment and rates.
    /// </summary>
    public class CampaignStatisticInformation
    {
        public Campaign Campaign { get; set; }

        public CampaignType CampaignType { get; set; }

        public DateTime DeployDate { get; set; }

        public int TotalSent { get; set; }

        public double OpenRate { get; set; }

        public double ClickThroughRate { get; set; }

        public double BounceRate { get; set; }

        public double UnsubscribeRate { get; set; }
    }
}
