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
        /// The site's code, the name of its media folder.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The address of the site's media folder.
        /// </summary>
        public string MediaUrl { get; set; }
    }
}
