using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A region of a site (table region).
    /// </summary>
    [Serializable]
    public class Region
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public RegionType Type { get; set; }

        public bool Enabled { get; set; }
    }
}
