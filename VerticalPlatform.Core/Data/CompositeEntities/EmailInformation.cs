using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An e-mail of a contact with its link.
    /// </summary>
    public class EmailInformation
    {
        public Email Email { get; set; }

        public ContactEmail ContactEmail { get; set; }
    }
}
