namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page of a site (table page); PredefinedPageId is set on a page that a predefined (system) page made.
    /// </summary>
    public class Page
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public int? PredefinedPageId { get; set; }
    }
}
