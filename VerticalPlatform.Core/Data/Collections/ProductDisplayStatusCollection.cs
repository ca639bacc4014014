using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductDisplayStatus entities.
    /// </summary>
    [Serializable]
    public class ProductDisplayStatusCollection : EntityCollection<ProductDisplayStatus>
    {
    }
}
