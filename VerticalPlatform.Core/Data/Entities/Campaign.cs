/*
 * Carries one campaign row as settable properties; with no logic here, nothing in the class keeps
 * Status, the lock fields or the dates consistent with each other.
 */
using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A bulk e-mail campaign of a campaign type (table campaign): its sender, subject, templates, schedule and status.
    /// </summary>
    public class Campaign
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int CampaignTypeId { get; set; }

        public string Name { get; set; }

        public CampaignStatus Status { get; set; }

        /// <summary>
        /// A second CampaignStatus beside Status; the class does not tie the two together, so they
        /// can hold different values.
        /// </summary>
        public CampaignStatus NotifiedStatus { get; set; }

        public string ProviderCampaignId { get; set; }

        public string FromName { get; set; }

        public string FromEmail { get; set; }

        public string Subject { get; set; }

        public string PreHeaderText { get; set; }

        public int HtmlTemplateId { get; set; }

        /// <summary>
        /// Nullable, unlike HtmlTemplateId, so a campaign can have no text template while its HTML
        /// template id is always an int, possibly 0.
        /// </summary>
        public int? TextTemplateId { get; set; }

        /// <summary>
        /// The scheduled, rescheduled and deployed dates are nullable and set independently; null
        /// leaves that step without a date.
        /// </summary>
        public DateTime? CampaignScheduledDate { get; set; }

        public DateTime? CampaignRescheduledDate { get; set; }

        public DateTime? CampaignDeployedDate { get; set; }

        public string SpecialComments { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// Nullable beside Locked; the class does not require a timestamp when Locked is true.
        /// </summary>
        public DateTime? LockedTimestamp { get; set; }

        public bool ErrorState { get; set; }

        public bool Private { get; set; }

        /// <summary>
        /// A plain int with no range enforced by this class.
        /// </summary>
        public int CappedRecipients { get; set; }

        public bool Enabled { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
