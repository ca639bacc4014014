namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A vendor at an exhibition (table exhibition_vendor): its booth, logo and the article that tells about it.
    /// </summary>
    public class ExhibitionVendor
    {
        public int Id { get; set; }

        public int ExhibitionId { get; set; }

        public int VendorId { get; set; }

        public int ArticleId { get; set; }

        public string Booth { get; set; }

        public string Description { get; set; }

        public string LogoName { get; set; }

        public bool Enabled { get; set; }
    }
}
