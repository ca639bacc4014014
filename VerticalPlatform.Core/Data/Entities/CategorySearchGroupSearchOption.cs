namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An option chosen for a category's search group that does not include all options (table category_search_group_search_option).
    /// </summary>
    public class CategorySearchGroupSearchOption
    {
        public int Id { get; set; }

        public int CategorySearchGroupId { get; set; }

        public int SearchOptionId { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
