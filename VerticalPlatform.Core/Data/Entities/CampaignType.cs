using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A site's kind of bulk e-mail campaign (table campaign_type), of a bulk e-mail type, with its sender, subject and schedule.
    /// </summary>
    public class CampaignType
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int BulkEmailTypeId { get; set; }

        public string Name { get; set; }

        public EmailProvider EmailProvider { get; set; }

        public string FromName { get; set; }

        public string FromEmail { get; set; }

        public string EmailSubject { get; set; }

        public int? ScheduleId { get; set; }

        public int? EmailsPerUser { get; set; }

        public bool UniquePerUser { get; set; }

        public bool VendorSpecific { get; set; }

        public bool SiteContentDriven { get; set; }

        public bool Recurring { get; set; }

        public bool RecipientsCappedEnabled { get; set; }

        public bool Enabled { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
