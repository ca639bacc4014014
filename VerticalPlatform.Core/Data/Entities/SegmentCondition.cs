namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A condition of a bulk e-mail segment (table segment_condition): a field type and the value it compares.
    /// </summary>
    public class SegmentCondition
    {
        public int Id { get; set; }

        public int FieldTypeId { get; set; }

        public string Value { get; set; }
    }
}
