namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A short URL of a site that the public site redirects to another URL (table vanity_url).
    /// </summary>
    public class VanityUrl
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string ShortUrl { get; set; }

        public string RedirectUrl { get; set; }

        public bool Enabled { get; set; }
    }
}
