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

        public bool Enabled { get; set; }

        /// <summary>
        /// The name that the admins know the vendor by, beside its public name; may be empty.
        /// </summary>
        public string InternalName { get; set; }
    }
}
