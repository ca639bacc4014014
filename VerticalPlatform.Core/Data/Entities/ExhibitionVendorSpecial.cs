namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A special offer of a vendor at an exhibition (table exhibition_vendor_special).
    /// </summary>
    public class ExhibitionVendorSpecial
    {
        public int Id { get; set; }

        public int ExhibitionVendorId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageName { get; set; }

        public bool Enabled { get; set; }
    }
}
