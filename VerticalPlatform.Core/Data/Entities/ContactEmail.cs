namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An e-mail of a contact (table contact_email).
    /// </summary>
    public class ContactEmail
    {
        public int Id { get; set; }

        public int ContactId { get; set; }

        public int EmailId { get; set; }

        public bool IsPrimary { get; set; }

        public bool Enabled { get; set; }
    }
}
