namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A kind of advertisement of a site, with its size in pixels (table advertisement_type).
    /// </summary>
    public class AdvertisementType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string AdvertisementTypeName { get; set; }

        /// <summary>
        /// Width and Height are in pixels; a zero or negative size is not rejected here.
        /// </summary>
        public int Width { get; set; }

        public int Height { get; set; }

        public bool Enabled { get; set; }
    }
}
