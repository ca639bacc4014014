namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A phone number (table phone); Country is a country id.
    /// </summary>
    public class Phone
    {
        public int Id { get; set; }

        public ContactType ContactType { get; set; }

        public string Number { get; set; }

        public int Country { get; set; }

        public bool Enabled { get; set; }
    }
}
