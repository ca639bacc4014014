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
        /// The site's bulk e-mail types by name.
        /// </summary>
        public BulkEmailTypeCollection GetBulkEmailTypes(int siteId)
        {
            BulkEmailTypeCollection bulkEmailTypes = new BulkEmailTypeCollection();
            bulkEmailTypes.AddRange(DataAccess.Query(
                "SELECT bulk_email_type_id, site_id, bulk_email_type_name FROM bulk_email_type WHERE site_id = @siteId ORDER BY bulk_email_type_name",
                new { siteId },
                r => new BulkEmailType { Id = r.Get<int>("bulk_email_type_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("bulk_email_type_name") }));
            return bulkEmailTypes;
        }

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
