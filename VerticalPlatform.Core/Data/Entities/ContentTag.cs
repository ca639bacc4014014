using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The tags' link to a content item (table content_tag).
    /// </summary>
    [Serializable]
    public class ContentTag
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public bool Enabled { get; set; }
    }
}
