namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A fixed guided browse of a search category (table fixed_guided_browse): pages of the category built by naming rules from the options of its search groups.
    /// </summary>
    public class FixedGuidedBrowse
    {
        public int Id { get; set; }

        public int CategoryId { get; set; }

        public string Name { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string NamingRule { get; set; }

        public string SecondaryNamingRule { get; set; }

        public string ModuleTitleRule { get; set; }

        public int? SegmentSize { get; set; }

        public bool IsDynamic { get; set; }

        public bool IncludeInSitemap { get; set; }

        public bool BuildOptionList { get; set; }

        public bool ExcludePrimaryOptions { get; set; }

        public bool Prebuilt { get; set; }

        public bool HasImage { get; set; }

        public bool Enabled { get; set; }
    }
}
