namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A named parameter of a content item (table content_parameter), e.g. FixedGuidedBrowse.HasImage of a fixed guided browse.
    /// </summary>
    public class ContentParameter
    {
        public int Id { get; set; }

        public ContentType ContentTypeId { get; set; }

        public int ContentId { get; set; }

        public string ContentParameterType { get; set; }

        public string ContentParameterValue { get; set; }

        public bool Enabled { get; set; }
    }
}
