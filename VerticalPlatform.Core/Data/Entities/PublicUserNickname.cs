using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The nickname of a public user (table public_user_nickname).
    /// </summary>
    [Serializable]
    public class PublicUserNickname
    {
        public int Id { get; set; }

        public int PublicUserId { get; set; }

        public string Nickname { get; set; }
    }
}
