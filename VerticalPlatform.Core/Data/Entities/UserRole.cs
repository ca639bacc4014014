namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A role given to a user, for one site or (SiteId null) for all sites (table user_role).
    /// </summary>
    public class UserRole
    {
        public int UserId { get; set; }

        public int RoleId { get; set; }

        public int? SiteId { get; set; }

        public bool Enabled { get; set; }

        public int Id { get; set; }
    }
}
