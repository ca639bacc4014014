namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An application message given to an admin user (table user_application_message).
    /// </summary>
    public class UserApplicationMessage
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public int MessageId { get; set; }

        public bool Show { get; set; }

        public bool Enabled { get; set; }
    }
}
