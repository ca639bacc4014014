namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A site of the platform (table site).
    /// </summary>
    public class Site
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int SiteTypeId { get; set; }

        public bool IsHttps { get; set; }

        /// <summary>
        /// Gets or sets the site's short code, which names its search index and its media folder.
        /// </summary>
        public string Code { get; set; }
    }
}
