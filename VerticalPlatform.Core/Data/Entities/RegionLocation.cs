namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A country or state of a region (table region_location).
    /// </summary>
    public class RegionLocation
    {
        public int Id { get; set; }

        public int RegionId { get; set; }

        public int LocationId { get; set; }

        public bool Enabled { get; set; }
    }
}
