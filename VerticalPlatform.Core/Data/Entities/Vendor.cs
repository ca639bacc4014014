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

        public int? ParentVendorId { get; set; }

        public int Rank { get; set; }

        public bool HasImage { get; set; }

        /// <summary>
        /// The vendor's keywords, separated by '|'.
        /// </summary>
        public string KeyWords { get; set; }

        public string Description { get; set; }
    }
}
