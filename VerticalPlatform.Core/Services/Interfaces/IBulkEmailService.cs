using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services.Interfaces
{
    /// <summary>
    /// The bulk e-mail service as the web services use it (BulkEmailService).
    /// </summary>
    public interface IBulkEmailService
    {
        void SaveCampaignContent(CampaignContent campaignContent);
    }
}
