using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategorySearchGroupInformation entities.
    /// </summary>
    public class CategorySearchGroupInformationCollection : List<CategorySearchGroupInformation>
    {
    }
}
