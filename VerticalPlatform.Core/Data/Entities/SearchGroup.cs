namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A search group of a site (table search_group): a set of search options that products are tagged with, e.g. Color.
    /// </summary>
    public class SearchGroup
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string PrefixText { get; set; }

        public string SuffixText { get; set; }

        public bool AddOptionsAutomatically { get; set; }

        public bool SearchEnabled { get; set; }

        public bool Locked { get; set; }

        public int? ParentSearchGroupId { get; set; }

        public bool Enabled { get; set; }
    }
}
