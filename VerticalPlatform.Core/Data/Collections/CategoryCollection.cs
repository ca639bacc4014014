using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Category entities.
    /// </summary>
    public class CategoryCollection : List<Category>
    {
    }
}
