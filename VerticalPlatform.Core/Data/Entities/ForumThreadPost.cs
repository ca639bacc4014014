/*
 * Holds one post of a forum thread as a plain serializable record: ForumThreadId ties it to its
 * thread, and UserId with IsPublicUser tells who wrote it.
 */
using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A post of a forum thread (table forum_thread_post); Status: ForumThreadStatus.
    /// </summary>
    [Serializable]
    public class ForumThreadPost
    {
        public int Id { get; set; }

        public int ForumThreadId { get; set; }

        public string Subject { get; set; }

        public string Post { get; set; }

        public string AdminNote { get; set; }

        public int? UserId { get; set; }

        public bool IsPublicUser { get; set; }

        /// <summary>
        /// A plain int, so ForumThreadStatus values must be cast in and out.
        /// </summary>
        public int Status { get; set; }

        public bool Enabled { get; set; }

        public DateTime Created { get; set; }
    }
}
