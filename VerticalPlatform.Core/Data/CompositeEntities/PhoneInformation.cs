using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A phone of a contact with its link.
    /// </summary>
    public class PhoneInformation
    {
        public Phone Phone { get; set; }

        public ContactPhone ContactPhone { get; set; }
    }
}
