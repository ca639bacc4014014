/*
 * Holds a segment, null until set, with its rules in a list that the constructor creates. The
 * private setter stops callers from replacing the list, so they add rules to it directly.
 */
using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A segment with its rules.
    /// </summary>
    public class SegmentInformation
    {
        public SegmentInformation()
        {
            this.SegmentFieldInformation = new List<SegmentFieldInformation>();
        }

        public Segment Segment { get; set; }

        public List<SegmentFieldInformation> SegmentFieldInformation { get; private set; }
    }
}
