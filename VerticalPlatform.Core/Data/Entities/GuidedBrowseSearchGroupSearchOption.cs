namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An option chosen for a guided browse search group that does not include all options (table guided_browse_search_group_search_option).
    /// </summary>
    public class GuidedBrowseSearchGroupSearchOption
    {
        public int Id { get; set; }

        public int GuidedBrowseSearchGroupId { get; set; }

        public int SearchOptionId { get; set; }

        public int SortOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
