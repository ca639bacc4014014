using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Bulk e-mail types, campaigns and their segments.
    /// </summary>
    public class BulkEmailService
    {
        /// <summary>
        /// The segments' conditions on fields of the field type.
        /// </summary>
        public SegmentConditionCollection GetSegmentConditionsByFieldType(int fieldTypeId)
        {
            SegmentConditionCollection conditions = new SegmentConditionCollection();
            conditions.AddRange(DataAccess.Query(
                "SELECT segment_condition_id, field_type_id, value FROM segment_condition WHERE field_type_id = @fieldTypeId ORDER BY segment_condition_id",
                new { fieldTypeId },
                r => new SegmentCondition { Id = r.Get<int>("segment_condition_id"), FieldTypeId = r.Get<int>("field_type_id"), Value = r.Get<string>("value") }));
            return conditions;
        }
    }
}
