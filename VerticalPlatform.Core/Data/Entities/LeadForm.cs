namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The lead form of a lead type for a content (table lead_form).
    /// </summary>
    public class LeadForm
    {
        public int Id { get; set; }

        public int ActionId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public bool ForLoggedInUser { get; set; }

        public string Title { get; set; }

        public string ThankMsg { get; set; }

        public string EmailSubject { get; set; }

        public string EmailBody { get; set; }

        public bool Enabled { get; set; }
    }
}
