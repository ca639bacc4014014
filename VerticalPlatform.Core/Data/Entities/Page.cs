/*
 * Carries one page row as settable properties with no behaviour of its own.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page of a site (table page).
    /// </summary>
    public class Page
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        /// <summary>
        /// Nullable, unlike SiteId, so a page need not stand on a predefined page.
        /// </summary>
        public int? PredefinedPageId { get; set; }

        /// <summary>
        /// Nullable, so a page may have no parent page.
        /// </summary>
        public int? ParentPageId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string TitlePrefix { get; set; }

        public string TitleSuffix { get; set; }

        public string DescriptionPrefix { get; set; }

        public string DescriptionSuffix { get; set; }

        public string Template { get; set; }

        public string Keywords { get; set; }

        public bool Hidden { get; set; }

        public bool Navigable { get; set; }

        public bool Enabled { get; set; }

        public bool LogIntoView { get; set; }

        public string NavigationTitle { get; set; }

        public string DefaultTitlePrefix { get; set; }

        public int SortOrder { get; set; }
    }
}
