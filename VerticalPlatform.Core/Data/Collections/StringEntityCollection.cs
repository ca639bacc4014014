using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of strings (e.g. e-mail addresses).
    /// </summary>
    public class StringEntityCollection : List<string>
    {
        /// <summary>
        /// The count of all the items of a paged query (this list holds one page), or null.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
