using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Vendor entities; a page of the vendor list sets TotalCount.
    /// </summary>
    [Serializable]
    public class VendorCollection : EntityCollection<Vendor>
    {
        /// <summary>
        /// The count of all the items of a paged query (this list holds one page), or null.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
