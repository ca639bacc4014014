namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A page of a site.
    /// </summary>
    public class Page
    {
        public int Id { get; set; }
    }
}
