using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductToProductInformation entities.
    /// </summary>
    [Serializable]
    public class ProductToProductInformationCollection : EntityCollection<ProductToProductInformation>
    {
    }
}
