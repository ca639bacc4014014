using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategorySearchOption entities.
    /// </summary>
    public class CategorySearchOptionCollection : List<CategorySearchOption>
    {
    }
}
