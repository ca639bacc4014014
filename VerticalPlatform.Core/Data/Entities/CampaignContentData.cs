using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A content item of a bulk e-mail campaign (table campaign_content_data), in one of its campaign type's content groups.
    /// </summary>
    [Serializable]
    public class CampaignContentData
    {
        public int Id { get; set; }

        public int CampaignId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int CampaignTypeContentGroupId { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
