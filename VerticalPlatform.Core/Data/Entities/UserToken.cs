using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A user's two-factor authentication secret (table user_token).
    /// </summary>
    public class UserToken
    {
        public int UserId { get; set; }

        public string Token { get; set; }

        public bool IsRememberMeEnabled { get; set; }

        public DateTime? LastAuthenticatedTimestamp { get; set; }

        public bool Enabled { get; set; }
    }
}
