namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The contact of an entity (a user, a vendor ...) that its e-mails, addresses and phones hang on (table contact).
    /// </summary>
    public class Contact
    {
        public int Id { get; set; }

        public ContactEntityType ContactEntityTypeId { get; set; }

        public int ContactEntityId { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// A vendor contact's kind (ContactType GeneralVendorContact or SalesVendorContact); 0 for a user's contact.
        /// </summary>
        public int ContactTypeId { get; set; }
    }
}
