namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An e-mail template that a campaign type offers (table campaign_type_email_template).
    /// </summary>
    public class CampaignTypeEmailTemplate
    {
        public int Id { get; set; }

        public int CampaignTypeId { get; set; }

        public int EmailTemplateId { get; set; }

        public bool Enabled { get; set; }

        public bool DefaultHtmlTemplate { get; set; }

        public bool DefaultTextTemplate { get; set; }
    }
}
