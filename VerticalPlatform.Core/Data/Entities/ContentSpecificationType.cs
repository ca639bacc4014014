namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A specification type given to a content (table content_specification_type).
    /// </summary>
    public class ContentSpecificationType
    {
        public int Id { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public int SpecificationTypeId { get; set; }

        public bool Enabled { get; set; }
    }
}
