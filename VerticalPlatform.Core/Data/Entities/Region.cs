using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A region of one site, or of all sites (SiteId null): countries or states (table region), with the bits of its locations (GeoLocation).
    /// </summary>
    [Serializable]
    public class Region
    {
        public int Id { get; set; }

        public int? SiteId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public RegionType Type { get; set; }

        public bool Enabled { get; set; }

        public long Flag1 { get; set; }

        public long Flag2 { get; set; }

        public long Flag3 { get; set; }

        public long Flag4 { get; set; }
    }
}
