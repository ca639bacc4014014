using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductCompressionGroupToProduct entities.
    /// </summary>
    [Serializable]
    public class ProductCompressionGroupToProductCollection : EntityCollection<ProductCompressionGroupToProduct>
    {
    }
}
