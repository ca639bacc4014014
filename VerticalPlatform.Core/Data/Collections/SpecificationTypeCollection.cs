using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SpecificationType entities; TotalCount is the count of all matches when the list is one page.
    /// </summary>
    public class SpecificationTypeCollection : List<SpecificationType>
    {
        public int? TotalCount { get; set; }
    }
}
