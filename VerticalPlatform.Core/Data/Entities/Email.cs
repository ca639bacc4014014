namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An e-mail address of a contact.
    /// </summary>
    public class Email
    {
        public string EmailAddress { get; set; }
    }
}
