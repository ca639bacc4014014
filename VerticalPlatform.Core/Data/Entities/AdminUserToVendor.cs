using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An admin user (a media coordinator or sales person) assigned to a vendor (table admin_user_to_vendor).
    /// </summary>
    [Serializable]
    public class AdminUserToVendor
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public int VendorId { get; set; }

        /// <summary>
        /// SiteId scopes the assignment, so one user and vendor pair is kept per site.
        /// </summary>
        public int SiteId { get; set; }

        public bool Enabled { get; set; }
    }
}
