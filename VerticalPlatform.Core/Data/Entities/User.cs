using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An admin user (table admin_user); AspnetUserId is the membership user's key, null for an Active Directory user.
    /// </summary>
    public class User
    {
        public int Id { get; set; }

        public Guid? AspnetUserId { get; set; }

        public string FirstName { get; set; }

        public bool IsSupperUser { get; set; }

        public bool TwoFactorAuthEnabled { get; set; }

        public string LastName { get; set; }

        public int? Salutation { get; set; }

        public int CountryId { get; set; }

        public bool Enabled { get; set; }

        public UserStatusType StatusTypeId { get; set; }
    }
}
