using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategorySearchAspect entities.
    /// </summary>
    public class CategorySearchAspectCollection : List<CategorySearchAspect>
    {
    }
}
