namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A mailing list that the site keeps at an e-mail provider (table bulk_email_list).
    /// </summary>
    public class BulkEmailList
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public EmailProvider Provider { get; set; }

        public string ProviderListId { get; set; }

        public string ListName { get; set; }
    }
}
