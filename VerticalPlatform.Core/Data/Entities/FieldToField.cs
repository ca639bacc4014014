namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A mapping from a user field to another, taken when the prerequisite field (if any) has the prerequisite option (table field_to_field).
    /// </summary>
    public class FieldToField
    {
        public int Id { get; set; }

        public int SourceFieldId { get; set; }

        public int DestinationFieldId { get; set; }

        /// <summary>
        /// Both prerequisite ids are nullable; with no prerequisite field the mapping applies
        /// without a condition.
        /// </summary>
        public int? PrerequisiteFieldId { get; set; }

        public int? PrerequisiteFieldOptionId { get; set; }

        public bool Enabled { get; set; }
    }
}
