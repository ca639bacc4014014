namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An article of a site (table article).
    /// </summary>
    public class Article : EntityBase
    {
        public string Title { get; set; }

        public int TypeId { get; set; }

        public bool Enabled { get; set; }
    }
}
