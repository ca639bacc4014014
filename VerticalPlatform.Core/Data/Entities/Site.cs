/*
 * Carries one site's row as plain settable properties, with no behaviour of its own.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A site of the platform (table site).
    /// </summary>
    public class Site
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Matches SiteType's constants: 1 for a main site, 2 for a sub-site.
        /// </summary>
        public int SiteTypeId { get; set; }

        public bool IsHttps { get; set; }

        public string Code { get; set; }

        public string Theme { get; set; }

        public string MediaUrl { get; set; }

        public bool Enabled { get; set; }

        public string HeaderImage { get; set; }
    }
}
