namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A phone of a contact (table contact_phone).
    /// </summary>
    public class ContactPhone
    {
        public int Id { get; set; }

        public int ContactId { get; set; }

        public int PhoneId { get; set; }

        public bool IsPrimary { get; set; }

        public bool Enabled { get; set; }
    }
}
