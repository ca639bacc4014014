using System;

namespace VerticalPlatform.BulkEmail.Interfaces
{
    /// <summary>
    /// The sending of a provider's campaigns.
    /// </summary>
    public interface IScheduleManager
    {
        /// <summary>
        /// Sends the campaign at the time (UTC) to the subscribers of its list who have its interest.
        /// </summary>
        void ScheduleCampaign(string providerCampaignId, DateTime scheduleTime);
    }
}
