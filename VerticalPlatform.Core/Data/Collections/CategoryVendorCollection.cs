using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategoryVendor entities.
    /// </summary>
    [Serializable]
    public class CategoryVendorCollection : EntityCollection<CategoryVendor>
    {
    }
}
