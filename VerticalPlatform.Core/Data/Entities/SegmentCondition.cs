namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A condition of a bulk e-mail segment's rule (table segment_condition): how it compares the user's value of the rule's
    /// field with its value; FieldTypeId is the rule's SegmentFieldType (for Location the value is a region id).
    /// </summary>
    public class SegmentCondition
    {
        public int Id { get; set; }

        public int FieldTypeId { get; set; }

        public string Value { get; set; }

        public int SegmentFieldId { get; set; }

        public SegmentOperator Operator { get; set; }
    }
}
