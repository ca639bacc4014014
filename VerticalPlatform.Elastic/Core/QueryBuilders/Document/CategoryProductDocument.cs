/*
 * Holds one product as the category index stores it: its identity, name, catalog and manufacturer,
 * its completeness, business value and rank figures, and its vendors.
 */
using System.Collections.Generic;

namespace VerticalPlatform.Elastic.Core.QueryBuilders.Document
{
    /// <summary>
    /// A product as the category index holds it.
    /// </summary>
    public class CategoryProductDocument
    {
        public int ContentId { get; set; }

        public string Name { get; set; }

        public string Catalog { get; set; }

        public int Completeness { get; set; }

        public int BusinessValue { get; set; }

        public int Rank { get; set; }

        public double RankWeight { get; set; }

        public int SearchRank { get; set; }

        public int ManufacturerId { get; set; }

        /// <summary>
        /// Vendors is get-only and starts empty, so callers add to it rather than replace it.
        /// </summary>
        public List<ProductVendorDocument> Vendors { get; } = new List<ProductVendorDocument>();
    }
}
