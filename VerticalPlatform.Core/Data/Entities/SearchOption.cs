namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An option of a search group (table search_option), e.g. Red.
    /// </summary>
    public class SearchOption
    {
        public int Id { get; set; }

        public int SearchGroupId { get; set; }

        public string Name { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
