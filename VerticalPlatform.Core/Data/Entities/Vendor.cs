namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A vendor of a site (table vendor).
    /// </summary>
    public class Vendor
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public string InternalName { get; set; }

        public bool Enabled { get; set; }
    }
}
