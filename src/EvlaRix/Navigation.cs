/*
 * Decides which popup follows the current one in each of four multi-step dialog flows: campaign,
 * campaign type, email template and vendor contact. Each method switches on the popup just
 * finished and asks Navigation to build the URL for the next one, passing the caller's parameters
 * through unchanged. A popup a flow does not list, including its last step, gets an empty string.
 */
using System.Collections.Specialized;

namespace EvlaRix
{
    public static class NavigationFlow
    {
        /// <summary>
        /// CSS class names for the dialog containers of the four flows, one per flow.
        /// </summary>
        public const string CampaignWorkFlowDialogContainerCssClass = "campaignWorkFlow";
        public const string CampaignTypeWorkFlowDialogContainerCssClass = "campaignTypeWorkFlow";
        public const string EmailTemplateWorkFlowDialogContainerCssClass = "emailTemplateWorkFlow";
        public const string VendorContactDetailWorkflowDialogContainerCssClass = "vendorContactDetailWorkFlow";


        /// <summary>
        /// Campaign flow: AddCampaign, then MediaOwner, then CampaignContentData. Passing
        /// CampaignContentData returns an empty string.
        /// </summary>
        public static string GetCampaignWorkFlowUrl(PopupControl currentControl, NameValueCollection parameters)
        {
            string url = string.Empty;
            switch (currentControl)
            {
                case PopupControl.AddCampaign:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.MediaOwner, parameters);
                    break;
                case PopupControl.MediaOwner:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.CampaignContentData, parameters);
                    break;
            }
            return url;
        }

        /// <summary>
        /// Campaign type flow: CampaignType, then CampaignTypeEmailTemplates, then
        /// CampaignSchedule, then CampaignTypeContentGroup, the final step.
        /// </summary>
        public static string GetCampaignTypeWorkFlowUrl(PopupControl currentControl, NameValueCollection parameters)
        {
            string url = string.Empty;
            switch (currentControl)
            {
                case PopupControl.CampaignType:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.CampaignTypeEmailTemplates, parameters);
                    break;
                case PopupControl.CampaignTypeEmailTemplates:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.CampaignSchedule, parameters);
                    break;
                case PopupControl.CampaignSchedule:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.CampaignTypeContentGroup, parameters);
                    break;
            }
            return url;
        }

        /// <summary>
        /// The two email template popups point at each other, so this flow alternates without end;
        /// no input leads out of it except an unlisted popup.
        /// </summary>
        public static string GetEmailTemplateWorkFlowUrl(PopupControl currentControl, NameValueCollection parameters)
        {
            string url = string.Empty;
            switch (currentControl)
            {
                case PopupControl.EmailTemplate:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.EmailTemplatePane, parameters);
                    break;
                case PopupControl.EmailTemplatePane:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.EmailTemplate, parameters);
                    break;
            }
            return url;
        }

        /// <summary>
        /// Vendor contact order is Type, Location, Address, Email, Phone, Website; the switch lists
        /// Phone before Email, but the steps still chain in that order.
        /// </summary>
        public static string GetVendorContactWorkflowUrl(PopupControl currentControl, NameValueCollection parameters)
        {
            string url = string.Empty;
            switch (currentControl)
            {
                case PopupControl.VendorContactType:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.VendorContactLocation, parameters);
                    break;
                case PopupControl.VendorContactLocation:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.VendorContactAddress, parameters);
                    break;
                case PopupControl.VendorContactAddress:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.VendorContactEmail, parameters);
                    break;
                // VendorContactWebsite has no case, so reaching it ends the flow with an empty
                // string.
                case PopupControl.VendorContactPhone:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.VendorContactWebsite, parameters);
                    break;
                case PopupControl.VendorContactEmail:
                    url = Navigation.GetNavigationWorkFlowPopupUrl(PopupControl.VendorContactPhone, parameters);
                    break;
            }
            return url;
        }
    }
}
