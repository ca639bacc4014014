namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// A campaign as a provider keeps it: its list and interest (the subscribers it goes to), sender, subject and contents.
    /// </summary>
    public class ProviderCampaign
    {
        public string ProviderCampaignId { get; set; }

        public string ListId { get; set; }

        public string Interest { get; set; }

        public string Name { get; set; }

        public string FromName { get; set; }

        public string FromEmail { get; set; }

        public string Subject { get; set; }

        public string HtmlContent { get; set; }

        public string TextContent { get; set; }
    }
}
