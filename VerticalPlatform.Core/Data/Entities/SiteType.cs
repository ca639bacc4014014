namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A kind of site (table site_type).
    /// </summary>
    public class SiteType
    {
        public int Id { get; set; }

        public string SiteTypeName { get; set; }
    }
}
