namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An address of a contact (table contact_address).
    /// </summary>
    public class ContactAddress
    {
        public int Id { get; set; }

        public int ContactId { get; set; }

        public int AddressId { get; set; }

        public bool IsPrimary { get; set; }

        public bool Enabled { get; set; }
    }
}
