using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Category entities; TotalCount is the count of all matches when the list is one page.
    /// </summary>
    public class CategoryCollection : List<Category>
    {
        public int? TotalCount { get; set; }
    }
}
