using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A location (region, country or state) that a content item is shown in (table content_location).
    /// </summary>
    [Serializable]
    public class ContentLocation
    {
        public int Id { get; set; }

        public int ContentId { get; set; }

        public LocationType LocationType { get; set; }

        public int LocationId { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public bool Exclude { get; set; }

        public bool Enabled { get; set; }
    }
}
