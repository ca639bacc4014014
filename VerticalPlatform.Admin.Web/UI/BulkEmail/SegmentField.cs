using System.Collections.Generic;

namespace VerticalPlatform.Admin.Web.UI.BulkEmail
{
    /// <summary>
    /// A rule of a segment as the rule editor's script sends and gets it: the field (none for a location rule), the kind
    /// (SegmentFieldType) and the conditions.
    /// </summary>
    public class SegmentField
    {
        public SegmentField()
        {
            this.Conditions = new List<SegmentCondition>();
        }

        public int Id { get; set; }

        public int FieldId { get; set; }

        public int TypeId { get; set; }

        public List<SegmentCondition> Conditions { get; set; }
    }
}
