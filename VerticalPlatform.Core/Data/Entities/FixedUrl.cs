using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The fixed (friendly) URL of a content item (table fixed_url).
    /// </summary>
    [Serializable]
    public class FixedUrl
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public string Url { get; set; }

        public int? PageId { get; set; }

        public bool Enabled { get; set; }
    }
}
