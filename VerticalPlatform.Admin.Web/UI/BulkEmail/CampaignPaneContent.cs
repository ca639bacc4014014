namespace VerticalPlatform.Admin.Web.UI.BulkEmail
{
    /// <summary>
    /// The content of a pane of an e-mail template for a campaign or campaign type, as the content editor's script sends and gets it.
    /// </summary>
    public class CampaignPaneContent
    {
        public int Id { get; set; }

        public int ContentId { get; set; }

        public int ContentTypeId { get; set; }

        public int EmailTemplateId { get; set; }

        public string Pane { get; set; }

        public string Content { get; set; }
    }
}
