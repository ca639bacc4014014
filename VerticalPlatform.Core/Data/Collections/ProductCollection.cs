using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Product entities.
    /// </summary>
    public class ProductCollection : List<Product>
    {
    }
}
