namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A guided browse of a search category (table guided_browse): multiple choice browsing through its search groups.
    /// </summary>
    public class GuidedBrowse
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public string Name { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string NamingRule { get; set; }

        public string ModuleTitleRule { get; set; }

        public int SortOrder { get; set; }

        public int PageSize { get; set; }

        public GuidedBrowseStartingMethod StartingMethod { get; set; }

        public bool IncludeInSitemap { get; set; }

        public bool Enabled { get; set; }
    }
}
