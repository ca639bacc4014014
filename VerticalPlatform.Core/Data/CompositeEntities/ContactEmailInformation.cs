using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An e-mail address of a contact's information.
    /// </summary>
    public class ContactEmailInformation
    {
        public Email Email { get; set; }
    }
}
