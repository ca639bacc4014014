using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductCategory entities.
    /// </summary>
    public class ProductCategoryCollection : List<ProductCategory>
    {
    }
}
