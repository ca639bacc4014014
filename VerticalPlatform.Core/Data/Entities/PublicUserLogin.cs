namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A public user's sign-in to a site's public web site (table public_user_login): e-mail, password (kept hashed), lock and failed attempts.
    /// </summary>
    public class PublicUserLogin
    {
        public int Id { get; set; }

        public int PublicUserId { get; set; }

        public int SiteId { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public bool Enabled { get; set; }

        public bool IsLocked { get; set; }

        public int LoginAttempts { get; set; }
    }
}
