using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategorySearchGroupSearchOption entities.
    /// </summary>
    public class CategorySearchGroupSearchOptionCollection : List<CategorySearchGroupSearchOption>
    {
    }
}
