namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A site's kind of bulk e-mail (table bulk_email_type).
    /// </summary>
    public class BulkEmailType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Name { get; set; }
    }
}
