using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The counts of a vendor's products by rank, all of them and the live (enabled) ones.
    /// </summary>
    [Serializable]
    public class VendorProductCounts
    {
        public int MinimizedCount { get; set; }

        public int StandardCount { get; set; }

        public int FeaturedCount { get; set; }

        public int FeaturedPlusCount { get; set; }

        public int TotalCount { get; set; }

        public int LiveProductCount { get; set; }
    }
}
