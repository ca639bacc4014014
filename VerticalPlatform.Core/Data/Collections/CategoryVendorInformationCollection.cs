using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategoryVendorInformation entities.
    /// </summary>
    public class CategoryVendorInformationCollection : List<CategoryVendorInformation>
    {
    }
}
