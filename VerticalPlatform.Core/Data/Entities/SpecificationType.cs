namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A specification type of a site (table specification_type).
    /// </summary>
    public class SpecificationType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string SpecType { get; set; }

        public bool Enabled { get; set; }
    }
}
