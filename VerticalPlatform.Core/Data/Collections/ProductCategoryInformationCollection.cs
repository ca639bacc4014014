using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductCategoryInformation entities.
    /// </summary>
    [Serializable]
    public class ProductCategoryInformationCollection : EntityCollection<ProductCategoryInformation>
    {
    }
}
