namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page on which a content item's metadata applies (table content_metadata_page).
    /// </summary>
    public class ContentMetadataPage
    {
        public int Id { get; set; }

        public int ContentMetadataId { get; set; }

        public int PageId { get; set; }

        public bool Displayed { get; set; }

        public bool Enabled { get; set; }
    }
}
