using System.Collections.Generic;
using VerticalPlatform.Core.Data.Collections;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// The segments that a campaign (or a preview) sends to, with their rules, and the fields, states and regions that the rules name.
    /// </summary>
    public class CampaignSegmentInformation
    {
        public CampaignSegmentInformation()
        {
            this.SegmentInformation = new List<SegmentInformation>();
            this.Fields = new FieldCollection();
            this.States = new StateCollection();
            this.Regions = new List<RegionInformation>();
        }

        public List<SegmentInformation> SegmentInformation { get; private set; }

        public FieldCollection Fields { get; private set; }

        public StateCollection States { get; private set; }

        public List<RegionInformation> Regions { get; private set; }
    }
}
