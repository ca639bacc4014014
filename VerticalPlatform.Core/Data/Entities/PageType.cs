namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page type of a site (table page_type): a page that shows content of a usage (PageUsage), e.g. the category pages.
    /// </summary>
    public class PageType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int PageId { get; set; }

        public string Name { get; set; }

        public int PageUsage { get; set; }
    }
}
