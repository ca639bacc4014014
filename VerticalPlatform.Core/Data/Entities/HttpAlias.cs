namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A host name of a site (table http_alias).
    /// </summary>
    public class HttpAlias
    {
        public string HttpAliasName { get; set; }

        public int Id { get; set; }

        public int SiteId { get; set; }

        public bool IsPrimary { get; set; }

        public bool Enabled { get; set; }
    }
}
