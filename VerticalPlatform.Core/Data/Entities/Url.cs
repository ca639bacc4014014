namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An external URL (table url), e.g. the URL that a category links to.
    /// </summary>
    public class Url
    {
        public int Id { get; set; }

        public string UrlName { get; set; }

        public string UrlText { get; set; }

        public UrlType UrlTypeId { get; set; }

        public bool NewWindow { get; set; }
    }
}
