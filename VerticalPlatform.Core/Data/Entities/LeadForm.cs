namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A lead form (table lead_form): its definition (a VerticalPlatform.UI.Forms.Core.Form, XML), thank-you message, e-mails and
    /// confirmation e-mail template, for a lead type (ActionId) and a content (ContentTypeId, ContentId; a site's own form: SubSite
    /// and the site's id), for logged-in users or not. The application's forms have no site, lead type or content.
    /// </summary>
    public class LeadForm
    {
        public int Id { get; set; }

        public int? SiteId { get; set; }

        public int? ActionId { get; set; }

        public int? ContentTypeId { get; set; }

        public int? ContentId { get; set; }

        public bool IsForLoggedInUser { get; set; }

        public string Title { get; set; }

        public string Definition { get; set; }

        public string ThankMsg { get; set; }

        public string EmailSubject { get; set; }

        public string EmailBody { get; set; }

        public string ConfirmationEmailTemplate { get; set; }

        public bool Enabled { get; set; }
    }
}
