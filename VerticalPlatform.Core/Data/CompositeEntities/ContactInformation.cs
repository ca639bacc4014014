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
    }
}
