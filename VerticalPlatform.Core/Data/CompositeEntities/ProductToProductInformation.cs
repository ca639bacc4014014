using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A related product's link with the product.
    /// </summary>
    [Serializable]
    public class ProductToProductInformation
    {
        /// <summary>
        /// ProductToProduct is the link row; Product is the related product that the link points
        /// to.
        /// </summary>
        public ProductToProduct ProductToProduct { get; set; }

        public Product Product { get; set; }
    }
}
