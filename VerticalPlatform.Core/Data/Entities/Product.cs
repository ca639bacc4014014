/*
 * Carries one product row as settable properties with no behaviour of its own. Rank and
 * DefaultRank are integers here, while SearchRank and DefaultSearchRank are doubles.
 */
using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product of a site (table product).
    /// </summary>
    [Serializable]
    public class Product
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public string CatalogNumber { get; set; }

        public int Rank { get; set; }

        public int DefaultRank { get; set; }

        public double SearchRank { get; set; }

        public double DefaultSearchRank { get; set; }

        public int BusinessValue { get; set; }

        public bool Hidden { get; set; }

        public ProductType ProductType { get; set; }

        public Status Status { get; set; }

        public bool ShowInMatrix { get; set; }

        public bool ShowDetailPage { get; set; }

        public bool IgnoreInRapid { get; set; }

        public bool HasImage { get; set; }
    }
}
