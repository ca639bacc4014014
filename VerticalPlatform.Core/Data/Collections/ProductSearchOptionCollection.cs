using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductSearchOption entities.
    /// </summary>
    [Serializable]
    public class ProductSearchOptionCollection : EntityCollection<ProductSearchOption>
    {
    }
}
