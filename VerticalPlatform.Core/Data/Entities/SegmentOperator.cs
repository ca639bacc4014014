namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// How a segment condition compares a user's value with its own (segment_condition.operator_id).
    /// </summary>
    public enum SegmentOperator
    {
        Equals = 1,
        NotEquals = 2,
        GreaterThan = 3,
        GreaterThanOrEqualTo = 4,
        LessThan = 5,
        LessThanOrEqualTo = 6,
        Like = 7,
        NotLike = 8
    }
}
