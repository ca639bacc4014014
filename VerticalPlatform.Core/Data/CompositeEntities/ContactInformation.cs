using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// The contact information of a user or another entity: its e-mail addresses.
    /// </summary>
    public class ContactInformation
    {
        public List<ContactEmailInformation> Emails { get; set; } = new List<ContactEmailInformation>();
    }
}
