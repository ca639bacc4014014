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

        /// <summary>
        /// The campaign contents that are the content item.
        /// </summary>
        public CampaignContentDataCollection GetCampaignContentDataByContentIdContentType(int contentId, ContentType contentType)
        {
            CampaignContentDataCollection contents = new CampaignContentDataCollection();
            contents.AddRange(DataAccess.Query(
                "SELECT campaign_content_data_id, campaign_id, content_type_id, content_id FROM campaign_content_data WHERE content_id = @contentId AND content_type_id = @contentType",
                new { contentId, contentType = (int)contentType },
                r => new CampaignContentData
                {
                    Id = r.Get<int>("campaign_content_data_id"),
                    CampaignId = r.Get<int>("campaign_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id")
                }));
            return contents;
        }
    }
}
