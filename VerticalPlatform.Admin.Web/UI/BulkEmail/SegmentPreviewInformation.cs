using System.Collections.Generic;

namespace VerticalPlatform.Admin.Web.UI.BulkEmail
{
    /// <summary>
    /// A page of the addresses that a segment's rules select, and their count.
    /// </summary>
    public class SegmentPreviewInformation
    {
        public SegmentPreviewInformation()
        {
            this.EmailList = new List<string>();
        }

        public List<string> EmailList { get; set; }

        public int TotalCount { get; set; }
    }
}
