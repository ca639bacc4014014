using System;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ProductVendorPriceInformation entities.
    /// </summary>
    [Serializable]
    public class ProductVendorPriceInformationCollection : EntityCollection<ProductVendorPriceInformation>
    {
    }
}
