/*
 * Holds one row of a site's bulk e-mail type as plain settable properties, with no logic of its
 * own.
 */
using System;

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

        public EmailProvider EmailProvider { get; set; }

        /// <summary>
        /// Nullable, so a row with no per-user count can be told apart from a count of zero.
        /// </summary>
        public int? EmailsPerUser { get; set; }

        public bool UniquePerUser { get; set; }

        public bool VendorSpecific { get; set; }

        public bool SiteContentDriven { get; set; }

        public bool Recurring { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Nothing in this class sets Created or Modified or fixes their time zone.
        /// </summary>
        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
