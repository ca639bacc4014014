using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategorySearchAspectContent entities.
    /// </summary>
    public class CategorySearchAspectContentCollection : List<CategorySearchAspectContent>
    {
    }
}
