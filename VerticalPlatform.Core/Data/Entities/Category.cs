namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A category of a site (table category).
    /// </summary>
    public class Category
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int SiteId { get; set; }
    }
}
