using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Segment entities.
    /// </summary>
    public class SegmentCollection : List<Segment>
    {
        /// <summary>
        /// The count of all the items of a paged query (this list holds one page), or null.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
