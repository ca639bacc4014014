namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An exhibition vendor in a category of the exhibition, in the category's sort order (table exhibition_category_to_exhibition_vendor).
    /// </summary>
    public class ExhibitionCategoryToExhibitionVendor
    {
        public int Id { get; set; }

        public int ExhibitionCategoryId { get; set; }

        public int ExhibitionVendorId { get; set; }

        public int SortOrder { get; set; }
    }
}
