namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The profile of a public user (table public_user_profile).
    /// </summary>
    public class PublicUserProfile
    {
        public int Id { get; set; }

        public int PublicUserId { get; set; }

        public bool Enabled { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
