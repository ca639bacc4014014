namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A mapping from an option of the source field to an option of the destination field (table field_option_to_field_option).
    /// </summary>
    public class FieldOptionToFieldOption
    {
        public int Id { get; set; }

        public int SourceFieldId { get; set; }

        public int DestinationFieldId { get; set; }

        /// <summary>
        /// SourceFieldOptionId goes with SourceFieldId and DestinationFieldOptionId with
        /// DestinationFieldId; this class does not check the pairing.
        /// </summary>
        public int SourceFieldOptionId { get; set; }

        public int DestinationFieldOptionId { get; set; }

        public bool Enabled { get; set; }
    }
}
