using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A tag of a content item (table tag), by an admin or a public user.
    /// </summary>
    [Serializable]
    public class Tag
    {
        public int Id { get; set; }

        public int ContentTagId { get; set; }

        public string TagName { get; set; }

        public bool IsPublicUser { get; set; }

        public int UserId { get; set; }

        public bool Enabled { get; set; }
    }
}
