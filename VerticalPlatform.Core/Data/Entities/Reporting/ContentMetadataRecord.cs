namespace VerticalPlatform.Core.Data.Entities.Reporting
{
    /// <summary>
    /// A row of the content metadata report: a content item's site and metadata.
    /// </summary>
    public class ContentMetadataRecord
    {
        public string SiteName { get; set; }

        public string ContentType { get; set; }

        public int ContentId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Keywords { get; set; }
    }
}
