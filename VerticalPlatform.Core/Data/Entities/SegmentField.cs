namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A rule of a dynamic segment (table segment_field): a user field (or the user's region) whose conditions a user must meet.
    /// </summary>
    public class SegmentField
    {
        public int Id { get; set; }

        public int SegmentId { get; set; }

        public int FieldId { get; set; }

        public SegmentFieldType FieldType { get; set; }
    }
}
