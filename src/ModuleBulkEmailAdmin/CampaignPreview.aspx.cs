/*
 * Shows a preview of one campaign's processed email template. The campaign id comes from the
 * "cmpid" query value, and the "ettype" value chooses text or HTML processing. During load the
 * result is added to phPreview as a Literal. A ServiceException is logged, and an error message
 * built from it takes the template's place.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core;
using System.Web.UI.WebControls;


namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class CampaignPreview : PageBase
    {
        /// <summary>
        /// Holds the parsed campaign id once a positive one has been read, and stays 0 until then.
        /// </summary>
        private int _campaignId;
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        protected PlaceHolder phPreview;

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.CommunicationCampaigns;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        private int CampaignId
        {
            get
            {
                var campaignRequest = Request.QueryString["cmpid"];
                int campaignId = 0;
                // The query value is parsed only while the cached id is not positive. A missing or
                // non-numeric "cmpid" such as "abc" leaves 0, so nothing is rendered.
                if (_campaignId <= 0 && !string.IsNullOrEmpty(campaignRequest) && int.TryParse(campaignRequest, out campaignId))
                {
                    _campaignId = campaignId;
                }

                return _campaignId;
            }
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            // ASP.NET only lets Theme be set in PreInit, so it is cleared here and no page theme
            // is applied to the preview.
            this.Theme = string.Empty;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            RenderCampaignPreview();
        }

        private void RenderCampaignPreview()
        {
            if (CampaignId > 0)
            {
                string campaignRequest = Request.QueryString["ettype"];
                string processedTemplate = string.Empty;

                try
                {
                    // This is an exact, case-sensitive match on "text". Any other value, including
                    // a missing one, falls through to HTML processing.
                    if (campaignRequest == "text")
                    {
                        processedTemplate = _bulkEmailService.ProcessTextTemplate(CampaignId);
                    }
                    else
                    {
                        processedTemplate = _bulkEmailService.ProcessHtmlTemplate(CampaignId);
                    }
                }
                catch (ServiceException sex)
                {
                    // Only ServiceException is caught here, and other exceptions propagate. The
                    // shown markup holds the exception message and the full inner exception text,
                    // when there is one.
                    processedTemplate = "<h1>Template processing error.... !</h1><br/><h3>" + sex.Message + "</h3><br/><p>" + (sex.InnerException != null ? sex.InnerException.ToString() : string.Empty) + "</p>";
                    Log.Error(sex, "Template processing error.");
                }

                // When processing yields an empty string, no control is added and the placeholder
                // renders nothing.
                if (!string.IsNullOrEmpty(processedTemplate))
                {
                    var template = new Literal();
                    template.Text = processedTemplate;
                    phPreview.Controls.Add(template);
                }
            }
        }
    }
}
