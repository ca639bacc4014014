namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page of a site given a page category (table page_type).
    /// </summary>
    public class PageType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int PageId { get; set; }

        public PageCategory PageCategory { get; set; }

        public bool Enabled { get; set; }
    }
}
