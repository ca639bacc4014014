namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A search group of a guided browse or fixed guided browse (table guided_browse_search_group; GuidedBrowseType says which browse GuidedBrowseId is).
    /// </summary>
    public class GuidedBrowseSearchGroup
    {
        public int Id { get; set; }

        public int GuidedBrowseId { get; set; }

        public GuidedBrowseType GuidedBrowseType { get; set; }

        public int SearchGroupId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public int SortOrder { get; set; }

        public bool IncludeAllOptions { get; set; }

        public ListType ListType { get; set; }

        public NavigationLevel NavigationLevel { get; set; }

        public bool Enabled { get; set; }
    }
}
