using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A contact with its e-mails, addresses and phones; Contact is null for an entity without a contact row.
    /// </summary>
    public class ContactInformation
    {
        public ContactInformation()
        {
            Emails = new EmailInformationCollection();
            Addresses = new AddressInformationCollection();
            Phones = new PhoneInformationCollection();
        }

        public Contact Contact { get; set; }

        public EmailInformationCollection Emails { get; set; }

        public AddressInformationCollection Addresses { get; set; }

        public PhoneInformationCollection Phones { get; set; }

        public WebsiteInformationCollection Websites { get; set; } = new WebsiteInformationCollection();

        /// <summary>
        /// The locations of a vendor contact as edited, and those removed, before the vendor is saved (content type Contact).
        /// </summary>
        public ContentLocationCollection ModifiedLocations { get; set; } = new ContentLocationCollection();

        public ContentLocationCollection DeletedLocations { get; set; } = new ContentLocationCollection();
    }
}
