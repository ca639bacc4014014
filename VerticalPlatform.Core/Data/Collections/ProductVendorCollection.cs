using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductVendor entities.
    /// </summary>
    [Serializable]
    public class ProductVendorCollection : EntityCollection<ProductVendor>
    {
    }
}
