using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Region entities.
    /// </summary>
    public class RegionCollection : List<Region>
    {
        /// <summary>
        /// The count of all the regions that the query found, of every page.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
