namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A group of contents that a campaign type's campaigns carry (table campaign_type_content_group): content of a type, how many and how long.
    /// </summary>
    public class CampaignTypeContentGroup
    {
        public int Id { get; set; }

        public int CampaignTypeId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public ContentType ContentType { get; set; }

        public int MinContent { get; set; }

        public int? MaxContent { get; set; }

        public int TruncationLength { get; set; }

        public bool Enabled { get; set; }
    }
}
