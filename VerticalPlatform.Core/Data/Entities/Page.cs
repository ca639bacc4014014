namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page of a site (table page).
    /// </summary>
    public class Page
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }
    }
}
