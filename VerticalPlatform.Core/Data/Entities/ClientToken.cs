namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A client application's token for a site's data (table client_token).
    /// </summary>
    public class ClientToken
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Token { get; set; }

        public bool Enabled { get; set; }

        public bool SiteLogo { get; set; }
    }
}
