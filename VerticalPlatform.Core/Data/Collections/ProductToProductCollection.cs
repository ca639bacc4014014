using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductToProduct entities.
    /// </summary>
    [Serializable]
    public class ProductToProductCollection : EntityCollection<ProductToProduct>
    {
    }
}
