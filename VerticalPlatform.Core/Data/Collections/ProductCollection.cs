using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Product entities.
    /// </summary>
    [Serializable]
    public class ProductCollection : EntityCollection<Product>
    {
    }
}
