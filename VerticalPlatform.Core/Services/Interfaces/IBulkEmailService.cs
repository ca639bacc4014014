using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services.Interfaces
{
    /// <summary>
    /// The bulk e-mail service as the web services use it (BulkEmailService).
    /// </summary>
    public interface IBulkEmailService
    {
        Campaign GetCampaign(int campaignId);

        CampaignType GetCampaignType(int campaignTypeId);

        EmailTemplate GetEmailTemplate(int emailTemplateId);

        EmailTemplatePaneCollection GetEmailTemplatePanes(int emailTemplateId);

        void SaveCampaignContent(CampaignContent campaignContent);
    }
}
