namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a content item of any type has: its id and site.
    /// </summary>
    public class EntityBase
    {
        public int Id { get; set; }

        public int SiteId { get; set; }
    }
}
