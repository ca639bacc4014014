namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A role given to the members of an Active Directory group, for one site or (SiteId null) for all sites (table ad_group_role).
    /// </summary>
    public class ADGroupRole
    {
        public string DomainUserGroup { get; set; }

        public int RoleId { get; set; }

        public int? SiteId { get; set; }

        public int Id { get; set; }

        public bool Enabled { get; set; }
    }
}
