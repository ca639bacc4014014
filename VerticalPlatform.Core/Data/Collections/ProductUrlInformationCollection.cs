using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductUrlInformation entities.
    /// </summary>
    [Serializable]
    public class ProductUrlInformationCollection : EntityCollection<ProductUrlInformation>
    {
    }
}
