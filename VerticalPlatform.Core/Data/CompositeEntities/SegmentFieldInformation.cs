using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A rule of a segment with its conditions; SegmentCodeBlockIdentifier names a rule not saved yet.
    /// </summary>
    public class SegmentFieldInformation
    {
        public SegmentFieldInformation()
        {
            this.SegmentConditions = new SegmentConditionCollection();
        }

        public SegmentField SegmentField { get; set; }

        public SegmentConditionCollection SegmentConditions { get; private set; }

        public string SegmentCodeBlockIdentifier { get; set; }
    }
}
