using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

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

        /// <summary>
        /// The rule as the segment's entity, or null when it names no known kind, or no field for a field rule.
        /// </summary>
        public VerticalPlatform.Core.Data.Entities.SegmentField PopulateSegmentFieldEntity(int segmentId)
        {
            SegmentFieldType fieldType = (SegmentFieldType)this.TypeId;
            if (!System.Enum.IsDefined(typeof(SegmentFieldType), fieldType) || (fieldType != SegmentFieldType.Location && this.FieldId <= 0))
            {
                return null;
            }

            return new VerticalPlatform.Core.Data.Entities.SegmentField
            {
                Id = this.Id,
                SegmentId = segmentId,
                FieldId = fieldType == SegmentFieldType.Location ? 0 : this.FieldId,
                FieldType = fieldType
            };
        }
    }
}
