using VerticalPlatform.Core.Data.Entities;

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

        /// <summary>
        /// The condition as the rule's entity, or null when it has no value or no known operator.
        /// </summary>
        public VerticalPlatform.Core.Data.Entities.SegmentCondition PopulateSegmentCondition(int segmentFieldId)
        {
            if (string.IsNullOrEmpty(this.Value) || !System.Enum.IsDefined(typeof(SegmentOperator), this.OperatorId))
            {
                return null;
            }

            return new VerticalPlatform.Core.Data.Entities.SegmentCondition
            {
                Id = this.Id,
                SegmentFieldId = segmentFieldId,
                Operator = (SegmentOperator)this.OperatorId,
                Value = this.Value.Trim()
            };
        }
    }
}
