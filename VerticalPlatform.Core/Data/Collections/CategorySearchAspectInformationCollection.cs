using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategorySearchAspectInformation entities.
    /// </summary>
    public class CategorySearchAspectInformationCollection : List<CategorySearchAspectInformation>
    {
    }
}
