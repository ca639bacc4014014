namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The content of a pane of an e-mail template (table campaign_content), for a campaign or for the campaigns of a campaign type (ContentType Campaign or CampaignType).
    /// </summary>
    public class CampaignContent
    {
        public int Id { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int EmailTemplateId { get; set; }

        public string Pane { get; set; }

        public string Content { get; set; }
    }
}
