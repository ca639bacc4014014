using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Bulk e-mail types, campaigns and their segments.
    /// </summary>
    public class BulkEmailService
    {
        /// <summary>
        /// The site's bulk e-mail types by name.
        /// </summary>
        public BulkEmailTypeCollection GetBulkEmailTypes(int siteId)
        {
            BulkEmailTypeCollection bulkEmailTypes = new BulkEmailTypeCollection();
            bulkEmailTypes.AddRange(DataAccess.Query(
                "SELECT bulk_email_type_id, site_id, bulk_email_type_name FROM bulk_email_type WHERE site_id = @siteId ORDER BY bulk_email_type_name",
                new { siteId },
                r => new BulkEmailType { Id = r.Get<int>("bulk_email_type_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("bulk_email_type_name") }));
            return bulkEmailTypes;
        }
    }
}
