/*
 * Carries one compression group row of a site, with its display flags, sort order and timestamps,
 * as settable properties with no behaviour.
 */
using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A group that a product list compresses its products into (table product_compression_group).
    /// </summary>
    public class ProductCompressionGroup
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string GroupName { get; set; }

        public string GroupTitle { get; set; }

        public bool ShowInMatrix { get; set; }

        public bool ShowProductCount { get; set; }

        public bool ExpandProducts { get; set; }

        public bool IsDefault { get; set; }

        public bool Enabled { get; set; }

        public int SortOrder { get; set; }

        /// <summary>
        /// Created and Modified are plain DateTime values; nothing here sets them or fixes their
        /// DateTimeKind.
        /// </summary>
        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
