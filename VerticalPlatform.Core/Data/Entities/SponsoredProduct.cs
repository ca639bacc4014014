using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A row of a vendor's sponsored products file (table sponsored_product): the product (by id or catalog number) with the rank (FeaturedStatus) and search rank that it takes from StartDate to EndDate; ProcessStatus tells what the update did with it.
    /// </summary>
    [Serializable]
    public class SponsoredProduct
    {
        public int Id { get; set; }

        public int VendorId { get; set; }

        public string SourceFileName { get; set; }

        public int ProductId { get; set; }

        public string CatalogNumber { get; set; }

        public int FeaturedStatus { get; set; }

        public double SearchRank { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string ProcessStatus { get; set; }
    }
}
