using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductVendorInformation entities.
    /// </summary>
    [Serializable]
    public class ProductVendorInformationCollection : EntityCollection<ProductVendorInformation>
    {
    }
}
