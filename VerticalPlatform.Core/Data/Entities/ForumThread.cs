using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A thread of a forum topic (table forum_thread), by an admin user or a public user (IsPublicUser); Status: ForumThreadStatus.
    /// </summary>
    [Serializable]
    public class ForumThread
    {
        public int Id { get; set; }

        public int TopicId { get; set; }

        public string Title { get; set; }

        public int? UserId { get; set; }

        public bool IsPublicUser { get; set; }

        public int Status { get; set; }

        public bool Enabled { get; set; }

        public bool SearchContentModified { get; set; }

        public DateTime Created { get; set; }
    }
}
