namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A content of a category's search aspect (table category_search_aspect_content): a specification type, search group or product property.
    /// </summary>
    public class CategorySearchAspectContent
    {
        public int Id { get; set; }

        public int CategorySearchAspectId { get; set; }

        public ContentType ContentType { get; set; }

        public int ContentId { get; set; }

        public string ContentName { get; set; }

        public bool OmitNorms { get; set; }
    }
}
