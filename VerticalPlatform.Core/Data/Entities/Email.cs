namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An e-mail address (table email).
    /// </summary>
    public class Email
    {
        public int Id { get; set; }

        public ContactType ContactType { get; set; }

        public string EmailAddress { get; set; }

        public bool Enabled { get; set; }
    }
}
