namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The lead form of a lead type for a content of a site (table lead_form), or the application's lead form (no site, lead type or
    /// content); Definition is its form (VerticalPlatform.UI.Forms.Core) as XML.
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

        public string ThankMsg { get; set; }

        public string EmailSubject { get; set; }

        public string EmailBody { get; set; }

        public string Definition { get; set; }

        public bool Enabled { get; set; }
    }
}
