using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A bulk e-mail segment of a site (table segment): public users chosen by its rules (SegmentField), or a list of addresses (SegmentAdditionalEmail).
    /// </summary>
    public class Segment
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public SegmentType Type { get; set; }

        public bool CappedApplicable { get; set; }

        public bool Enabled { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
