namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The e-mail with which a site's leads go to their vendors (table lead_deploy_data): sender, subject, body and the SMTP server
    /// named for it.
    /// </summary>
    public class LeadDeployData
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string FromName { get; set; }

        public string FromEmail { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string SmtpServer { get; set; }
    }
}
