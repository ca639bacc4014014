using System.Collections.Generic;

namespace VerticalPlatform.Admin.Web.UI.BulkEmail
{
    /// <summary>
    /// A segment with its rules as the segment rule editor's script sends and gets it (BulkEmailWebService).
    /// </summary>
    public class Segment
    {
        public Segment()
        {
            this.SegmentFields = new List<SegmentField>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public int TypeId { get; set; }

        public List<SegmentField> SegmentFields { get; set; }
    }
}
