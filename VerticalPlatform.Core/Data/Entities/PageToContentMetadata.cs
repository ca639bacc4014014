namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A content whose metadata page is the page (table page_to_content_metadata).
    /// </summary>
    public class PageToContentMetadata
    {
        public int Id { get; set; }

        public int PageId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public bool Displayed { get; set; }
    }
}
