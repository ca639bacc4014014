namespace VerticalPlatform.Admin.Web.UI.BulkEmail
{
    /// <summary>
    /// A condition of a rule as the rule editor's script sends and gets it: the operator (SegmentOperator) and the value.
    /// </summary>
    public class SegmentCondition
    {
        public int Id { get; set; }

        public int OperatorId { get; set; }

        public string Value { get; set; }
    }
}
