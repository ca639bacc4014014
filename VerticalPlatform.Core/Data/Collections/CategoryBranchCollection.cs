using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CategoryBranch entities.
    /// </summary>
    public class CategoryBranchCollection : List<CategoryBranch>
    {
    }
}
