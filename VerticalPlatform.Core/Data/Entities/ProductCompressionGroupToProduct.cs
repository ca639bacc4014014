using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product in a compression group (table product_compression_group_to_product).
    /// </summary>
    [Serializable]
    public class ProductCompressionGroupToProduct
    {
        public int Id { get; set; }

        public int ProductCompressionGroupId { get; set; }

        public int ProductId { get; set; }

        public bool Enabled { get; set; }
    }
}
