namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A kind of site (table site_type).
    /// </summary>
    public class SiteType
    {
        /// <summary>
        /// The site_type_id of the main sites and of the sub-sites (the content pickers' site lists).
        /// </summary>
        public const int MainSite = 1;
        public const int SubSite = 2;

        public int Id { get; set; }

        public string SiteTypeName { get; set; }
    }
}
