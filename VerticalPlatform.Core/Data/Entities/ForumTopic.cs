using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A forum topic of a site (table forum_topic), in its sort order.
    /// </summary>
    [Serializable]
    public class ForumTopic
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }

        public DateTime Created { get; set; }
    }
}
