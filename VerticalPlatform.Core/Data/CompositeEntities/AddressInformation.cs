using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An address of a contact with its link.
    /// </summary>
    public class AddressInformation
    {
        public Address Address { get; set; }

        public ContactAddress ContactAddress { get; set; }
    }
}
