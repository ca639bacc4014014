/*
 * Serves an admin page for editing the content of a bulk-email campaign or campaign type through a
 * chosen email template. On load it parses ids from the query string, fetches the template and,
 * depending on the content type id, the campaign or campaign type, then sets the page title and
 * fills the pane drop-down on the first request. A back link is built to the matching list page,
 * keeping the caller's page index. Before rendering, the ids and an editable flag are written into
 * a startup script for client-side code to read.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Services.Interfaces;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignContentEditor : PageBase
    {
        /// <summary>
        /// A single service instance per page object; every entity lookup in this page goes through
        /// it.
        /// </summary>
        private IBulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// These ids stay 0 when their query-string value is missing or not an integer, and later
        /// branches test for &gt; 0 or == 0.
        /// </summary>
        private int _campaignTypeId = 0;
        private int _bulkEmailTypeId = 0;
        private int _contentId = 0;
        private int _emailTemplateId = 0;
        private Campaign _campaign;
        private CampaignType _campaignType;
        private int _contentTypeId = 0;
        private EmailTemplate _emailTemplate;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.BulkEmail; }
        }

        protected override AdminOperation Operation
        {
            // Only read permission is needed to open the page; update permission is checked
            // separately in OnPreRender and only controls the editable flag.
            get { return AdminOperation.Read; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Must run first: every later step depends on the parsed ids, and it also loads
            // _emailTemplate, which SetTitle and the pane list use.
            InitializeQueryStringParameters();
            if (_contentId > 0)
            {
                // A content type id that matches neither case sets no title and leaves both entity
                // fields null, so the client script later gets campaignTypeId 0.
                switch ((ContentType)_contentTypeId)
                {
                    case ContentType.Campaign:
                        _campaign = _bulkEmailService.GetCampaign(_contentId);
                        // SetTitle reads members of both arguments, so it relies on both the
                        // campaign lookup and the template lookup having returned an object.
                        this.SetTitle(_campaign, _emailTemplate);
                        break;
                    case ContentType.CampaignType:
                        _campaignType = _bulkEmailService.GetCampaignType(_contentId);
                        this.SetTitle(_campaignType, _emailTemplate);
                        break;
                }

                // The pane list is bound only on the first request, so a postback does not rebind
                // it and reset the user's selection.
                if (!IsPostBack)
                {
                    PopulateEmailTemplatePaneDropDownList();
                }
            }

            // Runs even without a cid, so the back link depends only on ctid and the list filter
            // ids.
            InitializeBackButton();
        }

        private void InitializeBackButton()
        {

            // The four branches cross "filter id > 0 or == 0" with the two content types. For
            // example, a campaign with cmptypeid=5 and pageInd=3 links to the campaign list for
            // type 5, page 3. A negative filter id or any other content type matches no branch and
            // leaves the link as declared in markup.
            if (_campaignTypeId > 0 && _contentTypeId == (int)ContentType.Campaign)
            {
                string pageIndexParameter = Request.QueryString["pageInd"];
                int pageIndex = 1;
                int pageIndexQueryStringValue = 0;
                // A missing or non-numeric pageInd gives page 1; any parsed integer, including 0
                // or a negative one, is passed on as is.
                if (!string.IsNullOrEmpty(pageIndexParameter) && int.TryParse(pageIndexParameter, out pageIndexQueryStringValue))
                {
                    pageIndex = pageIndexQueryStringValue;
                }

                lnkBack.NavigateUrl = Navigation.GetCampaignListPageUrl(this._campaignTypeId, pageIndex);
                lnkBack.Text = "Campaign List";
            }
            else if (_bulkEmailTypeId > 0 && _contentTypeId == (int)ContentType.CampaignType)
            {
                string pageIndexParameter = Request.QueryString["pageInd"];
                int pageIndex = 1;
                int pageIndexQueryStringValue = 0;
                if (!string.IsNullOrEmpty(pageIndexParameter) && int.TryParse(pageIndexParameter, out pageIndexQueryStringValue))
                {
                    pageIndex = pageIndexQueryStringValue;
                }

                lnkBack.NavigateUrl = Navigation.GetCampaignTypeListingPageUrl(this._bulkEmailTypeId, pageIndex);
                lnkBack.Text = "Campaign Type List";
            }
            else if (_campaignTypeId == 0 && _contentTypeId == (int)ContentType.Campaign)
            {
                string pageIndexParameter = Request.QueryString["pageInd"];
                int pageIndex = 1;
                int pageIndexQueryStringValue = 0;
                if (!string.IsNullOrEmpty(pageIndexParameter) && int.TryParse(pageIndexParameter, out pageIndexQueryStringValue))
                {
                    pageIndex = pageIndexQueryStringValue;
                }

                // With no campaign type filter, null is passed instead of 0 to ask for the
                // unfiltered list.
                lnkBack.NavigateUrl = Navigation.GetCampaignListPageUrl(null, pageIndex);
                lnkBack.Text = "Campaign List";
            }
            else if (_bulkEmailTypeId == 0 && _contentTypeId == (int)ContentType.CampaignType)
            {
                string pageIndexParameter = Request.QueryString["pageInd"];
                int pageIndex = 1;
                int pageIndexQueryStringValue = 0;
                if (!string.IsNullOrEmpty(pageIndexParameter) && int.TryParse(pageIndexParameter, out pageIndexQueryStringValue))
                {
                    pageIndex = pageIndexQueryStringValue;
                }

                lnkBack.NavigateUrl = Navigation.GetCampaignTypeListingPageUrl(null, pageIndex);
                lnkBack.Text = "Campaign Type List";
            }
        }

        private void InitializeQueryStringParameters()
        {
            string contentIdParameter = Request.QueryString["cid"];
            int contentId = 0;
            if (!string.IsNullOrEmpty(contentIdParameter) && int.TryParse(contentIdParameter, out contentId))
            {
                this._contentId = contentId;
            }

            string contentTypeIdParameter = Request.QueryString["ctid"];
            int contentTypeId = 0;
            if (!string.IsNullOrEmpty(contentTypeIdParameter) && int.TryParse(contentTypeIdParameter, out contentTypeId))
            {
                this._contentTypeId = contentTypeId;
            }

            string emailTemplateIdParameter = Request.QueryString["eti"];
            int emailTemplateId = 0;
            if (!string.IsNullOrEmpty(emailTemplateIdParameter) && int.TryParse(emailTemplateIdParameter, out emailTemplateId))
            {
                this._emailTemplateId = emailTemplateId;
            }

            // Called even when eti is absent, in which case the lookup is made with id 0.
            this._emailTemplate = _bulkEmailService.GetEmailTemplate(_emailTemplateId);

            string campaignTypeIdParameter = Request.QueryString["cmptypeid"];
            int campaignTypeId = 0;
            if (!string.IsNullOrEmpty(campaignTypeIdParameter) && int.TryParse(campaignTypeIdParameter, out campaignTypeId))
            {
                this._campaignTypeId = campaignTypeId;
            }

            string bulkEmailTypeIdParameter = Request.QueryString["bemtid"];
            int bulkEmailTypeId = 0;
            if (!string.IsNullOrEmpty(bulkEmailTypeIdParameter) && int.TryParse(bulkEmailTypeIdParameter, out bulkEmailTypeId))
            {
                this._bulkEmailTypeId = bulkEmailTypeId;
            }
        }

        private void SetTitle(Campaign campaign, EmailTemplate template)
        {
            // For example, campaign 12 named Spring with template Newsletter gives "Campaign 12 -
            // Spring, Template - Newsletter".
            lblTitle.Text = "Campaign " + campaign.Id + " - " + campaign.Name + ", Template - " + template.TemplateName;
        }

        private void SetTitle(CampaignType campaignType, EmailTemplate template)
        {
            lblTitle.Text = "Campaign Type " + campaignType.Id + " - " + campaignType.Name + ", Template - " + template.TemplateName;
        }

        private void PopulateEmailTemplatePaneDropDownList()
        {
            if (_emailTemplate != null)
            {
                // Pane is both the text and the value field, so the selected value is the pane
                // name itself.
                EmailTemplatePaneCollection panes = _bulkEmailService.GetEmailTemplatePanes(_emailTemplate.Id);
                ddlPane.DataSource = panes;
                ddlPane.DataTextField = "Pane";
                ddlPane.DataValueField = "Pane";
                ddlPane.DataBind();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            int campaignTypeId = 0;
            // The script needs a campaign type id in both modes: a campaign supplies its parent
            // type, and a campaign type supplies its own id.
            if (this._campaign != null)
            {
                campaignTypeId = this._campaign.CampaignTypeId;
            }
            else if (this._campaignType != null)
            {
                campaignTypeId = this._campaignType.Id;
            }

            // Kept as a string because it is pasted into the script as a literal true or false.
            string editable = "false";
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update))
            {
                editable = "true";
            }

            // The key check keeps the context from being registered twice in one request.
            if (!Page.ClientScript.IsStartupScriptRegistered("ScriptingContext"))
            {
                // Set context details in client side script manager
                string context = "contentId = " + this._contentId.ToString()
                    + ";contentTypeId = " + this._contentTypeId.ToString()
                    + ";campaignTypeId = " + campaignTypeId.ToString()
                    + ";emailTemplateId = " + this._emailTemplateId.ToString()
                    + ";editable = " + editable + ";";

                // The last argument adds the script tags. With cid=12 and eti=4, the script
                // assigns contentId = 12 and emailTemplateId = 4 as global variables, ending with
                // "editable = true;" for a user with update rights.
                Page.ClientScript.RegisterStartupScript(typeof(string), "ScriptingContext", context, true);
            }
        }
    }

}
