using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product related to a parent product (table product_to_product), e.g. an SKU of a group product.
    /// </summary>
    [Serializable]
    public class ProductToProduct
    {
        public int Id { get; set; }

        public int ParentProductId { get; set; }

        public int ProductId { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
