using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities.Reporting;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentMetadataRecord entities.
    /// </summary>
    public class ContentMetadataRecordCollection : List<ContentMetadataRecord>
    {
        /// <summary>
        /// The count of all the records that the query found, of every page.
        /// </summary>
        public int? TotalCount { get; set; }
    }
}
