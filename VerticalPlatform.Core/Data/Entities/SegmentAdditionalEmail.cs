namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An address of an e-mail list segment (table segment_additional_email).
    /// </summary>
    public class SegmentAdditionalEmail
    {
        public int Id { get; set; }

        public int SegmentId { get; set; }

        public string Email { get; set; }
    }
}
