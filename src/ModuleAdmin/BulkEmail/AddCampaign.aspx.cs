/*
 * Code-behind for an admin dialog that creates or edits a bulk email campaign. On the first GET it
 * fills the campaign type and template lists. It then either loads the stored campaign named by
 * the cmpid query value or pre-fills defaults from the selected campaign type; on every request it
 * also sets up the vendor picker, the time-picker script and the title. Validate runs
 * status-dependent checks that collect messages in _errorMessage. OnSave or OnSaveAndContinue then
 * call Save, which maps the form onto a Campaign, pushes status transitions to the bulk email
 * provider, stores the campaign, its vendor link and its content, and sends status-change emails.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using System.Globalization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.BulkEmail;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using System.Web.Security.AntiXss;
using System.Web.Services;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices;
using System.Diagnostics;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddCampaign : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        #region Private Variables

        /// <summary>
        /// Two-digit month, two-digit day, four-digit year, then 24-hour time. The same pattern is
        /// used to display dates and to parse them back in GetValidDateTime with TryParseExact, so
        /// a displayed date round-trips only while both uses share this constant.
        /// </summary>
        private const string DateTimeFormat = "MM/dd/yyyy HH:mm";
        /// <summary>
        /// Zero means either not read yet or no campaign id in the query string; the CampaignId
        /// property fills it on first access and callers treat zero as "new campaign".
        /// </summary>
        private int _campaignId = 0;
        /// <summary>
        /// Filled lazily by VendorId from the dshvid query value; zero means no vendor was passed
        /// in.
        /// </summary>
        private int _vendorId = 0;
        /// <summary>
        /// Services are created once per page instance, so each request gets its own instances.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        /// <summary>
        /// Set by SetCampaignType from the cmptypeid query value or, failing that, from the stored
        /// campaign's type.
        /// </summary>
        private int _campaignTypeId = 0;
        private string _title = string.Empty;
        /// <summary>
        /// Created fresh at the start of Validate; CheckCampaignOwner and the other Check helpers
        /// append to it, so they rely on Validate having created it earlier in the same request.
        /// </summary>
        private StringBuilder _errorMessage;
        /// <summary>
        /// Cached on the first PopulateTempaltes call and reused for the second (HTML, then text),
        /// so the service is queried once per request. Page fields start null on every request, so
        /// a postback after a type change loads the new type's templates.
        /// </summary>
        private EmailTemplateCollection _emailTemplates;
        /// <summary>
        /// Holds the campaign type's template setup, read by PopulateTempaltes to find which
        /// templates are flagged as the default HTML and text templates.
        /// </summary>
        private CampaignTypeEmailTemplateCollection _campaignTypeEmailTemplates;

        #endregion

        #region Properties

        private int CampaignId
        {
            get
            {
                // The id of the campaign being edited comes from the cmpid query value.
                string cmpId = Request.QueryString["cmpid"];
                int cId = 0;
                // Parsing happens only while the cached value is still zero. Missing or
                // non-numeric text leaves zero, so the page behaves as "add campaign".
                if (_campaignId == 0 && !string.IsNullOrEmpty(cmpId) && Int32.TryParse(cmpId, out cId))
                {
                    _campaignId = cId;
                }
                return _campaignId;
            }
        }

        private int VendorId
        {
            get
            {
                // The vendor id comes from the dshvid query value; a nonzero value switches the
                // page to vendor-specific campaign types and locks the vendor box.
                string vendorId = Request.QueryString["dshvid"];
                int vId = 0;
                if (_vendorId == 0 && !string.IsNullOrEmpty(vendorId) && Int32.TryParse(vendorId, out vId))
                {
                    _vendorId = vId;
                }
                return _vendorId;
            }
        }

        /// <summary>
        /// Page title
        /// </summary>
        public override string Title
        {
            // Returns the value that SetTitle writes at the end of OnLoad.
            get { return _title; }
        }

        #endregion

        #region Events
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Lists and form values are filled only on the first GET. On postbacks view state
            // keeps the controls, and refilling here would replace what the user entered.
            if (!IsPostBack)
            {
                // Types must be bound before SetCampaignType selects one. Templates depend on
                // ddlCampaignTypes.SelectedValue, so they are filled after that.
                // DisplayCampaignData runs last because it selects template values that must
                // already be in the lists.
                PopulateCampaignTypes();
                SetCampaignType();
                PopulateTempaltes(ddlHtmlTemplate, EmailContentType.Html);
                PopulateTempaltes(ddlTextTemplate, EmailContentType.Text);
                DisplayCampaignData();
            }
            // Runs on every request because startup scripts are registered per response. It also
            // runs after DisplayCampaignData, so it can overwrite the vendor text that method
            // wrote.
            InitializeContentPicker();
            RegisterJavaScriptFiles();
            SetTitle();
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        private void SetTitle()
        {
            // Reading CampaignId here fills _campaignId, which the else branch then uses directly.
            if (CampaignId == 0)
            {
                _title = "Add Campaign";
            }
            else
            {
                // If the id no longer finds a campaign, the title falls back to plain "Edit
                // Campaign".
                Campaign campaign = _bulkEmailService.GetCampaign(_campaignId);
                if (campaign != null)
                {
                    _title = "Edit Campaign - " + campaign.Name;
                }
                else
                {
                    _title = "Edit Campaign";
                }
            }
        }

        /// <summary>
        /// Disables editing of the campaign data.
        /// </summary>
        private void DisableDataEditing()
        {
            // Locks the core campaign fields. The status list, preheader, special comments,
            // recipient cap, error state and vendor box stay editable.
            txtName.Enabled = false;
            ddlCampaignTypes.Enabled = false;
            ddlHtmlTemplate.Enabled = false;
            ddlTextTemplate.Enabled = false;
            rblPrivate.Enabled = false;
            txtFromName.Enabled = false;
            txtFromEmail.Enabled = false;
            txtSubjectLine.Enabled = false;
            txtCampaignScheduledDate.Enabled = false;
            txtCampaignDeployedDate.Enabled = false;
            txtProviderCampaignId.Enabled = false;
            chkEnabled.Enabled = false;
        }

        /// <summary>
        /// Populates the campaign satuses.
        /// </summary>
        private void PopulateCampaignStatuses(CampaignStatus status, Campaign campaign)
        {
            // Builds the status choices allowed from the current status. In every listed case the
            // current status is added first. Statuses without a case, including Deployed, leave
            // the list empty. Each item's value is the enum's integer as an invariant string,
            // which Validate and Save parse back.
            switch (status)
            {
                case CampaignStatus.InProgress:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.InProgress), ((int)CampaignStatus.InProgress).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Submitted), ((int)CampaignStatus.Submitted).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.OnHold), ((int)CampaignStatus.OnHold).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Cancelled), ((int)CampaignStatus.Cancelled).ToString(CultureInfo.InvariantCulture)));
                    break;
                case CampaignStatus.Submitted:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Submitted), ((int)CampaignStatus.Submitted).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.InProgress), ((int)CampaignStatus.InProgress).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.OnHold), ((int)CampaignStatus.OnHold).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Cancelled), ((int)CampaignStatus.Cancelled).ToString(CultureInfo.InvariantCulture)));
                    break;
                case CampaignStatus.MaterialsReceived:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), ((int)CampaignStatus.MaterialsReceived).ToString(CultureInfo.InvariantCulture)));
                    // Approved is offered from MaterialsReceived only when the campaign is
                    // enabled. For example, a disabled campaign in MaterialsReceived gets
                    // MaterialsReceived, InProgress, OnHold and Cancelled.
                    if (campaign.Enabled)
                    {
                        ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Approved), ((int)CampaignStatus.Approved).ToString(CultureInfo.InvariantCulture)));

                    }
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.InProgress), ((int)CampaignStatus.InProgress).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.OnHold), ((int)CampaignStatus.OnHold).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Cancelled), ((int)CampaignStatus.Cancelled).ToString(CultureInfo.InvariantCulture)));
                    break;
                case CampaignStatus.Approved:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Approved), ((int)CampaignStatus.Approved).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.InProgress), ((int)CampaignStatus.InProgress).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), ((int)CampaignStatus.MaterialsReceived).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.PublishAndDeploy), ((int)CampaignStatus.PublishAndDeploy).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.OnHold), ((int)CampaignStatus.OnHold).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Cancelled), ((int)CampaignStatus.Cancelled).ToString(CultureInfo.InvariantCulture)));
                    break;
                // From PublishAndDeploy the only way out offered is back to MaterialsReceived,
                // which Save handles as a rollback on the provider.
                case CampaignStatus.PublishAndDeploy:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.PublishAndDeploy), ((int)CampaignStatus.PublishAndDeploy).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), ((int)CampaignStatus.MaterialsReceived).ToString(CultureInfo.InvariantCulture)));
                    break;
                case CampaignStatus.Scheduled:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Scheduled), ((int)CampaignStatus.Scheduled).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), ((int)CampaignStatus.MaterialsReceived).ToString(CultureInfo.InvariantCulture)));
                    break;
                case CampaignStatus.OnHold:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.OnHold), ((int)CampaignStatus.OnHold).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Cancelled), ((int)CampaignStatus.Cancelled).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Submitted), ((int)CampaignStatus.Submitted).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.InProgress), ((int)CampaignStatus.InProgress).ToString(CultureInfo.InvariantCulture)));
                    break;
                case CampaignStatus.Cancelled:
                    // A cancelled campaign is offered only its own status, so it cannot be moved
                    // from this page.
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Cancelled), ((int)CampaignStatus.Cancelled).ToString(CultureInfo.InvariantCulture)));
                    break;
                default: break;
            }
        }
        /// <summary>
        /// Populates the campaign types.
        /// </summary>
        private void PopulateCampaignTypes()
        {
            CampaignTypeCollection campaignTypesCollection = null;

            // With a vendor id in the query string, only the site's vendor-specific campaign types
            // are offered; otherwise all of the site's campaign types are listed.
            if (VendorId != 0)
            {
                campaignTypesCollection = _bulkEmailService.GetCampaignTypesVendorSpecific(AdminContext.Current.Site.Id, true);
            }
            else
            {
                campaignTypesCollection = _bulkEmailService.GetCampaignTypes(AdminContext.Current.Site.Id);
            }

            ddlCampaignTypes.DataSource = campaignTypesCollection;
            ddlCampaignTypes.DataValueField = "Id";
            ddlCampaignTypes.DataTextField = "Name";
            // After binding, a DropDownList reports its first item as selected when nothing else
            // is chosen. SelectedValue is therefore the first type's id unless SetCampaignType
            // picks another.
            ddlCampaignTypes.DataBind();
        }

        /// <summary>
        /// Populates the templates.
        /// </summary>
        /// <param name="ddlTemplate">The DDL template.</param>
        /// <param name="contentType">Type of the content.</param>
        private void PopulateTempaltes(DropDownList ddlTemplate, EmailContentType contentType)
        {
            // Clearing first means the list stays empty when no campaign type id parses, because
            // everything below runs only inside that branch.
            ddlTemplate.Items.Clear();
            int campaignTypeId = 0;
            // An empty or non-numeric type selection skips loading templates entirely.
            if (Int32.TryParse(ddlCampaignTypes.SelectedValue, out campaignTypeId))
            {
                if (_emailTemplates == null)
                {
                    _emailTemplates = _bulkEmailService.GetEmailTemplatesByCampaignTypeId(campaignTypeId);
                }

                if (_campaignTypeEmailTemplates == null)
                {
                    _campaignTypeEmailTemplates = _bulkEmailService.GetCampaignTypeEmailTemplates(campaignTypeId);
                }

                //selecting the default templates for the campaign from campaign type setup
                string templateId = string.Empty;
                CampaignTypeEmailTemplate cteTemplate;

                switch (contentType)
                {
                    case EmailContentType.Html:
                        // The first template flagged as the HTML default wins. If none is flagged,
                        // templateId stays empty and the placeholder ends up selected.
                        cteTemplate = _campaignTypeEmailTemplates.FirstOrDefault(x => x.DefaultHtmlTemplate);
                        if (cteTemplate != null)
                        {
                            templateId = cteTemplate.EmailTemplateId.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case EmailContentType.Text:
                        // The text default is looked up the same way, using its own flag.
                        cteTemplate = _campaignTypeEmailTemplates.FirstOrDefault(x => x.DefaultTextTemplate);
                        if (cteTemplate != null)
                        {
                            templateId = cteTemplate.EmailTemplateId.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                }

                ddlTemplate.DataSource = _emailTemplates;
                ddlTemplate.DataTextField = "TemplateName";
                ddlTemplate.DataValueField = "Id";
                ddlTemplate.DataBind();

                // The placeholder is appended after binding, so it sits last. Its empty value is
                // what Save reads as "no text template".
                ddlTemplate.Items.Add(new ListItem("--Select--", string.Empty));

                // templateId is either empty, matching the placeholder, or a default id from the
                // campaign type setup. DropDownList rejects a value that is not in its items, so
                // that default must be among the bound templates.
                ddlTemplate.SelectedValue = templateId;
            }
        }

        /// <summary>
        /// Displays the campaign data.
        /// </summary>
        private void DisplayCampaignData()
        {
            if (CampaignId > 0)
            {
                // The campaign is read again rather than cached, so the form shows the stored
                // state at load time.
                Campaign campaign = _bulkEmailService.GetCampaign(CampaignId);
                if (campaign != null)
                {
                    // The type is selected and then locked, because an existing campaign keeps its
                    // campaign type on this page.
                    ddlCampaignTypes.SelectedValue = campaign.CampaignTypeId.ToString(CultureInfo.InvariantCulture);
                    ddlCampaignTypes.Enabled = false;
                    txtName.Text = campaign.Name;
                    txtFromName.Text = campaign.FromName;
                    txtFromEmail.Text = campaign.FromEmail;

                    // The cap is shown as a number, zero included; Save maps an empty box back to
                    // zero.
                    txtRecipientCapped.Text = campaign.CappedRecipients.ToString(CultureInfo.InvariantCulture);
                    errorState.Checked = campaign.ErrorState;

                    // The radio values "1" and "0" are the same strings Save tests to set Private.
                    if (campaign.Private)
                    {
                        rblPrivate.SelectedValue = "1";
                    }
                    else
                    {
                        rblPrivate.SelectedValue = "0";
                    }

                    txtSubjectLine.Text = campaign.Subject;
                    txtPreheaderText.Text = campaign.PreHeaderText;
                    // These ids are matched against the lists PopulateTempaltes bound for the type
                    // chosen by SetCampaignType. For an existing campaign that is the campaign's
                    // own type.
                    ddlHtmlTemplate.SelectedValue = campaign.HtmlTemplateId.ToString(CultureInfo.InvariantCulture);
                    if (campaign.TextTemplateId.HasValue)
                    {
                        ddlTextTemplate.SelectedValue = campaign.TextTemplateId.Value.ToString(CultureInfo.InvariantCulture);
                    }
                    txtProviderCampaignId.Text = campaign.ProviderCampaignId;
                    chkEnabled.Checked = campaign.Enabled;

                    // hdnStatus keeps the status name as loaded. Save compares it with the posted
                    // status to detect transitions, so it must not change between load and save.
                    if (campaign.Status != CampaignStatus.Unknown)
                    {
                        //Populating the campaign status as dropdown list
                        PopulateCampaignStatuses(campaign.Status, campaign);
                        hdnStatus.Value = EnumHelper.GetCampaignStatusName(campaign.Status);
                    }

                    if (campaign.CampaignDeployedDate.HasValue)
                    {
                        txtCampaignDeployedDate.Text = campaign.CampaignDeployedDate.Value.ToString(DateTimeFormat, CultureInfo.CurrentCulture);
                    }
                    // A rescheduled date takes priority over the original scheduled date. Save
                    // writes this box back into CampaignRescheduledDate.
                    if (campaign.CampaignRescheduledDate.HasValue)
                    {
                        txtCampaignScheduledDate.Text = campaign.CampaignRescheduledDate.Value.ToString(DateTimeFormat, CultureInfo.CurrentCulture);
                    }
                    else if (campaign.CampaignScheduledDate.HasValue)
                    {
                        txtCampaignScheduledDate.Text = campaign.CampaignScheduledDate.Value.ToString(DateTimeFormat, CultureInfo.CurrentCulture);
                    }

                    if (!string.IsNullOrEmpty(campaign.SpecialComments))
                    {
                        txtSpecialComments.Text = campaign.SpecialComments;
                    }

                    // PopulateCampaignStatuses adds nothing for Deployed, so the list is hidden
                    // and a label shows the enum name. With the list hidden, Save leaves the
                    // status unchanged.
                    if (campaign.Status == CampaignStatus.Deployed)
                    {
                        ddlStatus.Visible = false;
                        lblStatus.Text = campaign.Status.ToString();
                        lblStatus.Visible = true;
                    }
                    else
                    {
                        ddlStatus.SelectedValue = ((int)campaign.Status).ToString(CultureInfo.InvariantCulture);
                    }

                    // Only InProgress, Submitted and MaterialsReceived keep the core fields
                    // editable; every other status locks them.
                    if (campaign.Status != CampaignStatus.InProgress && campaign.Status != CampaignStatus.Submitted && campaign.Status != CampaignStatus.MaterialsReceived)
                    {
                        DisableDataEditing();
                    }

                    // The vendor link is a ContentToContent record from the campaign (keyed by its
                    // id as a string) to Product-typed content whose id is the vendor id. Only the
                    // first record is used.
                    ContentToContentCollection contentToContentCollection = _contentService.GetContentToContentCollection(ContentType.Product, ContentType.Campaign, campaign.Id.ToString(CultureInfo.InvariantCulture));

                    if (contentToContentCollection != null && contentToContentCollection.Count > 0)
                    {
                        Vendor vendor = _productService.GetVendor(contentToContentCollection[0].AssociatedContentId);

                        // The vendor shows as "Name (InternalName)" when an internal name exists,
                        // otherwise as the name alone.
                        if (!string.IsNullOrEmpty(vendor.InternalName))
                        {
                            txtVendorName.Text = vendor.Name + " (" + vendor.InternalName + ")";
                        }
                        else
                        {
                            txtVendorName.Text = vendor.Name;
                        }

                        hdnVendorId.Value = vendor.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            else
            {

                // A new campaign takes its vendor from the query string when one is given.
                if (VendorId != 0)
                {
                    Vendor vendor = _productService.GetVendor(VendorId);

                    if (!string.IsNullOrEmpty(vendor.InternalName))
                    {
                        txtVendorName.Text = vendor.Name + " (" + vendor.InternalName + ")";
                    }
                    else
                    {
                        txtVendorName.Text = vendor.Name;
                    }

                }
                // Hiding the status panel means a new campaign gets no status choice. Save sets
                // InProgress, and the status-dependent checks in Validate are skipped.
                statusPanel.Visible = false;
                // The new campaign's sender, subject and schedule are pre-filled from the selected
                // campaign type.
                DisplayCampaignTypeData();

            }
        }

        /// <summary>
        /// Displays the campaign type data.
        /// </summary>
        private void DisplayCampaignTypeData()
        {
            if (!String.IsNullOrEmpty(ddlCampaignTypes.SelectedValue))
            {
                // The type id comes from the list selection, which the guard above has checked is
                // not empty.
                CampaignType campaignType = _bulkEmailService.GetCampaignType(int.Parse(ddlCampaignTypes.SelectedValue, CultureInfo.InvariantCulture));
                if (campaignType != null)
                {
                    txtFromName.Text = campaignType.FromName;
                    txtFromEmail.Text = campaignType.FromEmail;

                    txtSubjectLine.Text = campaignType.EmailSubject;

                    // NextCampaignScheduledDate is called with null as its second argument. No
                    // value means the type has no usable next date.
                    DateTime? nextCampaignScheduleDate = _bulkEmailService.NextCampaignScheduledDate(campaignType, null);
                    if (nextCampaignScheduleDate.HasValue)
                    {
                        txtCampaignScheduledDate.Text = nextCampaignScheduleDate.Value.ToString(DateTimeFormat, CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        // The box is cleared and a failure event reports the reason, but the rest
                        // of the page load continues.
                        txtCampaignScheduledDate.Text = string.Empty;
                        string errorMessage = "Campaign type doesn't have a schedule or calculated campaign schedule date is passed.";
                        OnDialogEvent(this, DialogEventResult.Failed, errorMessage);
                    }
                }
            }

        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Checks the campaign owner.
        /// </summary>
        /// <param name="campaign">The campaign.</param>
        /// <returns></returns>
        private bool CheckCampaignOwner(Campaign campaign)
        {
            bool isValid = true;
            // New campaigns skip this check because they have no owners yet.
            if (CampaignId != 0)
            {
                // Owners are required only when the chosen status differs from
                // campaign.NotifiedStatus. For example, NotifiedStatus InProgress with Submitted
                // selected and no campaign users appends the message and returns false.
                if (statusPanel.Visible && !string.IsNullOrEmpty(ddlStatus.SelectedValue) && ((int)campaign.NotifiedStatus != int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture)))
                {
                    CampaignUserCollection coll = _bulkEmailService.GetCampaignUsers(CampaignId);
                    if (coll.Count == 0)
                    {
                        _errorMessage.Append("Campaign owner is not set for the selected campaign.");
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            bool isValid = true;
            // Messages from an earlier call are discarded.
            _errorMessage = new StringBuilder();
            DateTime preScheduleDate = new DateTime();
            // For a new campaign (id zero) this may find nothing. That is never dereferenced,
            // because the owner check skips id zero and the status checks need the status panel,
            // which is hidden for new campaigns.
            Campaign campaign = _bulkEmailService.GetCampaign(CampaignId);

            // This check runs first, so assigning its result directly sets the starting validity.
            isValid = CheckCampaignOwner(campaign);

            // Moving to Submitted or Approved requires a subject, a schedule date, campaign
            // content, content-group counts in range, at least one segment, and an enabled,
            // scheduled campaign type.
            if (statusPanel.Visible && !string.IsNullOrEmpty(ddlStatus.SelectedValue) && (int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture) == (int)CampaignStatus.Submitted || int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture) == (int)CampaignStatus.Approved))
            {
                if (string.IsNullOrEmpty(txtSubjectLine.Text.Trim()))
                {
                    _errorMessage.Append("Please enter subject line. ");
                    isValid = false;
                }
                // Uses the current culture's general date parsing, not the exact DateTimeFormat
                // pattern that Save uses.
                if (!DateTime.TryParse(txtCampaignScheduledDate.Text.Trim(), out preScheduleDate))
                {
                    _errorMessage.Append("Please enter campaign schedule date.");
                    isValid = false;
                }

                // Each helper receives the running result and can only turn it false, so one
                // failure is kept even when later checks pass.
                isValid = CheckCampaignContentCollection(campaign, isValid);
                isValid = CheckForCampaignTypeContentDataCollection(campaign, isValid);

                CampaignSegmentCollection coll = _bulkEmailService.GetCampaignSegments(CampaignId);
                if (coll.Count == 0)
                {
                    _errorMessage.Append("Segments are not set for selected campaign");
                    isValid = false;
                }

                isValid = CheckForCampaignType(campaign, isValid);

            }

            // This check runs outside the block above because it has its own condition: only the
            // Approved target.
            isValid = CheckForProviderAndBulkEmailList(campaign, isValid);

            if (!isValid)
            {
                // All collected messages are reported together in one failure event.
                OnDialogEvent(this, DialogEventResult.Failed, _errorMessage.ToString());
            }

            return isValid;
        }

        /// <summary>
        /// Checks for campaign type content data collection.
        /// </summary>
        /// <param name="campaign">The campaign.</param>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        /// <returns></returns>
        private bool CheckForCampaignTypeContentDataCollection(Campaign campaign, bool isValid)
        {
            // Every content group defined for the campaign's type is checked against the content
            // data stored for this campaign in that group.
            CampaignTypeContentGroupCollection campaignTypeContentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);
            foreach (VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup ctCntGrp in campaignTypeContentGroups)
            {
                CampaignContentDataCollection campaignContentDataList = _bulkEmailService.GetCampaignContentDataList(campaign.Id, ctCntGrp.Id);
                // The count must lie between MinContent and MaxContent, and a null MaxContent
                // means no upper bound. With Min 2 and Max 3, a count of 1 fails as too few, 4
                // fails as too many, and 2 or 3 pass.
                if (campaignContentDataList.Count >= ctCntGrp.MinContent)
                {
                    if (ctCntGrp.MaxContent != null && ctCntGrp.MaxContent < campaignContentDataList.Count)
                    {
                        _errorMessage.Append("Campaign content group '" + ctCntGrp.Name + "' has more than maximum item specified.");
                        isValid = false;
                    }
                }
                else
                {
                    _errorMessage.Append("Campaign content group '" + ctCntGrp.Name + "' has less than minimum item specified.");
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Checks for campaign type.
        /// </summary>
        /// <param name="campaign">The campaign.</param>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        /// <returns></returns>
        private bool CheckForCampaignType(Campaign campaign, bool isValid)
        {
            // A type that is not found adds no messages and leaves the result as passed in.
            CampaignType campaignType = _bulkEmailService.GetCampaignType(campaign.CampaignTypeId);
            if (campaignType != null)
            {
                if (campaignType.ScheduleId.HasValue == false)
                {
                    _errorMessage.Append("Campaign Type set to this campaign does not have a schedule. ");
                    isValid = false;
                }
                if (!campaignType.Enabled)
                {
                    _errorMessage.Append("Campaign Type set to this campaign is not enabled. ");
                    isValid = false;
                }
                // The bulk email type linked to the campaign type must also be enabled.
                BulkEmailType bulkEmailType = _bulkEmailService.GetBulkEmailType(campaignType.BulkEmailTypeId);
                if (!bulkEmailType.Enabled)
                {
                    _errorMessage.Append("Bulk Email Type set to this campaign is not enabled. ");
                    isValid = false;
                }
            }
            return isValid;
        }


        /// <summary>
        /// Checks the campaign content collection.
        /// </summary>
        /// <param name="campaign">The campaign.</param>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        /// <returns></returns>
        private bool CheckCampaignContentCollection(Campaign campaign, bool isValid)
        {
            // The campaign's own content is checked first. If it has none, the campaign type's
            // content is checked instead, which is the same content CopyContentFromCampaignType
            // copies into a campaign that has none.
            CampaignContentCollection emailContents = _bulkEmailService.GetCampaignContentList(ContentType.Campaign, CampaignId);
            if (emailContents.Count == 0)
            {
                emailContents = _bulkEmailService.GetCampaignContentList(ContentType.CampaignType, campaign.CampaignTypeId);

                if (CheckForEmptyCampaignContent(emailContents))
                {
                    _errorMessage.Append("Campaign content can not be empty. ");
                    isValid = false;
                }
            }
            else
            {
                if (CheckForEmptyCampaignContent(emailContents))
                {
                    _errorMessage.Append("Campaign content can not be empty. ");
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Checks for the provider campaign id and the bulk email lists.
        /// </summary>
        /// <param name="campaign">The campaign.</param>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        /// <returns></returns>
        private bool CheckForProviderAndBulkEmailList(Campaign campaign, bool isValid)
        {
            // Only the Approved target requires a provider campaign id and at least one bulk email
            // list for the campaign's site.
            if (statusPanel.Visible && !string.IsNullOrEmpty(ddlStatus.SelectedValue) && int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture) == (int)CampaignStatus.Approved)
            {
                if (string.IsNullOrEmpty(txtProviderCampaignId.Text.Trim()))
                {
                    _errorMessage.Append("Provider campaign id is not set. ");
                    isValid = false;
                }
                BulkEmailListCollection coll = _bulkEmailService.GetBulkEmailLists(campaign.SiteId);
                if (coll.Count == 0)
                {
                    _errorMessage.Append("Bulk Email list is not given for the selected campaign. ");
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Checks for empty campaign content.
        /// </summary>
        /// <param name="campaignContents">The campaign contents.</param>
        /// <returns></returns>
        private bool CheckForEmptyCampaignContent(CampaignContentCollection campaignContents)
        {
            // Here true means "empty". The result is true when no item has non-empty Content,
            // including when the collection itself is empty, and any item with text makes it
            // false.
            bool isValid = true;

            foreach (CampaignContent campaignContent in campaignContents)
            {
                if (!string.IsNullOrEmpty(campaignContent.Content))
                {
                    isValid = false;
                }
            }

            return isValid;
        }


        /// <summary>
        /// Saves all changes made in this instance.
        /// </summary>
        public override void OnSave()
        {

            // A vendor is required only while the vendor box is enabled, that is, for a
            // vendor-specific type with no vendor in the query string. Otherwise a message is
            // shown and nothing is saved.
            if (txtVendorName.Enabled && string.IsNullOrEmpty(txtVendorName.Text))
            {
                NotifyHelper.SetMessage("Please select the campaign vendor.", "error");
            }
            else
            {
                try
                {
                    Campaign campaign = Save();
                    OnDialogEvent(this, DialogEventResult.OK, "Campaign '" + campaign.Name + "' saved.", true);
                }
                catch (DataException ex)
                {
                    Log.Error(ex);
                    OnDialogEvent(this, DialogEventResult.Failed, "Campaign '" + txtName.Text.Trim() + "' save failed.");
                }
                catch (BulkEmailException ex)
                {
                    Log.Error(ex);
                    OnDialogEvent(this, DialogEventResult.Failed, "Campaign '" + txtName.Text.Trim() + "' save failed. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlCampaignTypes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void ddlCampaignTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both template lists are rebuilt for the newly selected type, with its default
            // templates preselected.
            PopulateTempaltes(ddlHtmlTemplate, EmailContentType.Html);
            PopulateTempaltes(ddlTextTemplate, EmailContentType.Text);

            // Only new campaigns refresh the type defaults and the vendor picker, since an
            // existing campaign's type list is disabled.
            if (CampaignId == 0)
            {
                DisplayCampaignTypeData();
                InitializeContentPicker();
            }
        }

        /// <summary>
        /// Initializes the content picker.
        /// </summary>
        private void InitializeContentPicker()
        {
            // With no type selected, the vendor fields are left as they are.
            if (!String.IsNullOrEmpty(ddlCampaignTypes.SelectedValue))
            {
                if (VendorId != 0)
                {
                    // A vendor passed in the query string fixes the vendor. Only its Name is
                    // shown, replacing the "Name (InternalName)" text written earlier in OnLoad.
                    txtVendorName.Enabled = false;

                    Vendor persistedVendorObj = _productService.GetVendor(VendorId);
                    txtVendorName.Text = persistedVendorObj.Name;
                    hdnVendorId.Value = VendorId.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    CampaignType campaignType = _bulkEmailService.GetCampaignType(int.Parse(ddlCampaignTypes.SelectedValue, CultureInfo.InvariantCulture));
                    // For a vendor-specific type the box is enabled and a jQuery content picker is
                    // attached. It writes the chosen vendor's id into hdnVendorId, which Save
                    // reads.
                    if (campaignType != null && campaignType.VendorSpecific)
                    {
                        txtVendorName.Enabled = true;

                        string script = @"$(document).ready(function() {
                        var hdnVendorId ={contentId : 'hdnVendorId'};
                        var options = { siteId: VP.SiteId, currentPage: '1', pageSize: '10',type : 'Vendor', enabled:'true', showName:'true', bindings : hdnVendorId};
                        $(""input[type=text][id*=txtVendorName]"").contentPicker(options);
                        });";
                        // Using the fixed key "ContentPicker" with typeof(string) means the script
                        // is emitted at most once per response.
                        Page.ClientScript.RegisterStartupScript(typeof(string), "ContentPicker", script, true);
                    }
                    else
                    {
                        // For other types the vendor text and id are cleared. Save then writes no
                        // vendor link, and an existing link stays as stored.
                        txtVendorName.Enabled = false;
                        txtVendorName.Text = string.Empty;
                        hdnVendorId.Value = string.Empty;
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the type of the campaign.
        /// </summary>
        private void SetCampaignType()
        {
            // An explicit cmptypeid query value takes priority over the stored campaign's type.
            string campaignTypeId = Request.QueryString["cmptypeid"];
            int cmpTypeId = 0;
            if (!String.IsNullOrEmpty(campaignTypeId) && Int32.TryParse(campaignTypeId, out cmpTypeId))
            {
                _campaignTypeId = cmpTypeId;
            }

            // The stored campaign's type is used only when no valid positive type id came in.
            if (_campaignTypeId <= 0 && CampaignId > 0)
            {
                Campaign campaign = _bulkEmailService.GetCampaign(CampaignId);
                _campaignTypeId = campaign.CampaignTypeId;
            }

            if (_campaignTypeId > 0)
            {
                // The id must be one of the types bound by PopulateCampaignTypes, since
                // DropDownList rejects an unknown value.
                ddlCampaignTypes.SelectedValue = _campaignTypeId.ToString(CultureInfo.CurrentCulture);
            }

        }

        /// <summary>
        /// Registers the java script files.
        /// </summary>
        private void RegisterJavaScriptFiles()
        {
            // The guard keeps the time-picker include from being registered twice under the same
            // key.
            if (!this.Page.ClientScript.IsClientScriptIncludeRegistered("TimePicker"))
            {
                this.Page.ClientScript.RegisterClientScriptInclude("TimePicker", ResolveUrl("~/Js/JQuery/jquery-ui-timepicker-addon.js"));
            }
        }

        /// <summary>
        /// Gets the a valid date time value False returns null otherwise.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private DateTime? GetValidDateTime(string value)
        {
            DateTime? validatedCampaignSchedule = null;

            // Empty text returns null without parsing.
            if (!string.IsNullOrEmpty(value))
            {
                DateTime preScheduledCampaign;
                // Only text that exactly matches DateTimeFormat in the current culture is
                // accepted; a time alone such as "14:30" returns null.
                if (DateTime.TryParseExact(value.Trim(), DateTimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out preScheduledCampaign))
                    validatedCampaignSchedule = preScheduledCampaign;
            }

            return validatedCampaignSchedule;
        }

        /// <summary>
        /// Gets the buttons to be displayed.
        /// </summary>
        /// <value></value>
        public override VerticalPlatform.Admin.Web.UI.DialogButtons Buttons
        {
            get
            {
                // A new campaign offers only Cancel and "Save and Add Owners", so creation always
                // goes through OnSaveAndContinue.
                if (CampaignId == 0)
                {
                    return DialogButtons.Cancel | DialogButtons.SaveAndContinueButton;
                }
                else
                {
                    return base.Buttons;
                }
            }
        }

        /// <summary>
        /// Gets the caption of the 'Save and Continue' button.
        /// </summary>
        /// <value></value>
        public override string SaveAndContinueButtonCaption
        {
            get
            {
                return "Save and Add Owners";
            }
        }

        /// <summary>
        /// Called when the Save and Continue button is clicked.
        /// </summary>
        public override void OnSaveAndContinue()
        {
            // Same vendor rule as OnSave.
            if (txtVendorName.Enabled && string.IsNullOrEmpty(txtVendorName.Text))
            {
                NotifyHelper.SetMessage("Please select the campaign vendor.", "error");
            }
            else
            {
                Campaign campaign = null;

                bool saved = false;

                try
                {
                    campaign = Save();
                    OnDialogEvent(this, DialogEventResult.OK, "Campaign '" + campaign.Name + "' saved.");
                    saved = true;
                }
                catch (DataException ex)
                {
                    Log.Error(ex);
                    OnDialogEvent(this, DialogEventResult.Failed, "Campaign '" + txtName.Text.Trim() + "' save failed.");
                }

                // Navigation happens only after a successful save, because the next step needs the
                // new campaign's id.
                if (saved)
                {
                    NameValueCollection queryStringCollection = new NameValueCollection();
                    // The next workflow page receives the campaign id as cmpid and n set to "1".
                    queryStringCollection.Add("cmpid", campaign.Id.ToString(CultureInfo.InvariantCulture));
                    queryStringCollection.Add("n", "1");

                    string url = NavigationFlow.GetCampaignWorkFlowUrl(PopupControl.AddCampaign, queryStringCollection);
                    if (!string.IsNullOrEmpty(url))
                    {
                        // Response.Redirect ends the current response. When no workflow URL is
                        // found, the dialog closes with a Cancel event instead.
                        Response.Redirect(url);
                    }
                    else
                    {
                        OnDialogEvent(this, DialogEventResult.Cancel, string.Empty, true);
                    }
                }
            }
        }


        #endregion

        #region Population

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        private Campaign Save()
        {
            Campaign campaign = null;
            DateTime? scheduleDate;

            // New campaigns always start InProgress and unlocked.
            if (CampaignId == 0)
            {
                campaign = new Campaign();
                campaign.Status = CampaignStatus.InProgress;
                campaign.Locked = false;
                campaign.LockedTimestamp = null;
            }
            else
            {
                campaign = _bulkEmailService.GetCampaign(CampaignId);
                // The status changes only when the status list is visible and has a selection. A
                // Deployed campaign, whose list is hidden, keeps its status.
                if (ddlStatus.Visible && !string.IsNullOrEmpty(ddlStatus.SelectedValue))
                {
                    campaign.Status = (CampaignStatus)int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture);
                }
            }

            campaign.SiteId = AdminContext.Current.Site.Id;
            campaign.CampaignTypeId = int.Parse(ddlCampaignTypes.SelectedValue, CultureInfo.InvariantCulture);
            campaign.Name = txtName.Text.Trim();
            campaign.FromName = txtFromName.Text.Trim();
            campaign.FromEmail = txtFromEmail.Text.Trim();
            campaign.ErrorState = errorState.Checked;

            // An empty cap is stored as zero; non-numeric text makes int.Parse throw.
            if (string.IsNullOrEmpty(txtRecipientCapped.Text))
                campaign.CappedRecipients = 0;
            else
                campaign.CappedRecipients = int.Parse(txtRecipientCapped.Text, CultureInfo.InvariantCulture);

            // Any selection other than "1", including none, stores the campaign as not private.
            if (rblPrivate.SelectedValue == "1")
            {
                campaign.Private = true;
            }
            else
            {
                campaign.Private = false;
            }
            campaign.Subject = txtSubjectLine.Text.Trim();

            // The preheader is overwritten only when the box has text, so clearing the box keeps
            // the stored value.
            if (!string.IsNullOrEmpty(txtPreheaderText.Text))
                campaign.PreHeaderText = txtPreheaderText.Text.Trim();

            campaign.ProviderCampaignId = txtProviderCampaignId.Text.Trim();

            if (CampaignId == 0)
            {
                // A new campaign must have an HTML template selected; the placeholder's empty
                // value would make int.Parse throw.
                campaign.HtmlTemplateId = int.Parse(ddlHtmlTemplate.SelectedValue, CultureInfo.InvariantCulture);

                if (!string.IsNullOrEmpty(ddlTextTemplate.SelectedValue))
                {
                    campaign.TextTemplateId = int.Parse(ddlTextTemplate.SelectedValue, CultureInfo.InvariantCulture);
                }
                else
                {
                    campaign.TextTemplateId = null;
                }
            }
            else
            {
                // The stored HTML template id is read before it is overwritten, so contents can be
                // migrated. With ohit 5 and nhit 7, campaign content under template 5 moves to 7
                // when template 7 has the same pane; otherwise it is deleted.
                int ohit = campaign.HtmlTemplateId;
                int nhit = int.Parse(ddlHtmlTemplate.SelectedValue, CultureInfo.InvariantCulture);

                campaign.HtmlTemplateId = nhit;
                if (nhit != ohit)
                {
                    DeleteOrUpdateOldTemplateCampaignContent(campaign.Id, ohit, nhit);
                }

                // Text template content is migrated only when a text template was set before. This
                // runs before TextTemplateId is overwritten, because ott must hold the old value.
                if (campaign.TextTemplateId.HasValue)
                {
                    int ott = campaign.TextTemplateId.Value;
                    int ntt = 0;
                    // An empty selection leaves ntt at zero, and that zero is passed on as the new
                    // template id.
                    int.TryParse(ddlTextTemplate.SelectedValue, out ntt);
                    if (ntt != ott)
                    {
                        DeleteOrUpdateOldTemplateCampaignContent(campaign.Id, ott, ntt);
                    }
                }
                if (!string.IsNullOrEmpty(ddlTextTemplate.SelectedValue))
                {
                    campaign.TextTemplateId = int.Parse(ddlTextTemplate.SelectedValue, CultureInfo.InvariantCulture);
                }
                else
                {
                    campaign.TextTemplateId = null;
                }
            }

            campaign.Enabled = chkEnabled.Checked;

            // An empty or unparseable deployed date is stored as null.
            campaign.CampaignDeployedDate = GetValidDateTime(txtCampaignDeployedDate.Text);

            scheduleDate = GetValidDateTime(txtCampaignScheduledDate.Text);
            // The form's schedule date always goes to CampaignRescheduledDate.
            // CampaignScheduledDate is set only while it is still empty: to the type's next
            // scheduled date, or to the form date when the type gives none.
            campaign.CampaignRescheduledDate = scheduleDate;

            if (!campaign.CampaignScheduledDate.HasValue)
            {
                CampaignType campaignType = _bulkEmailService.GetCampaignType(campaign.CampaignTypeId);
                DateTime? nextCampaignScheduleDate = _bulkEmailService.NextCampaignScheduledDate(campaignType, null);

                if (nextCampaignScheduleDate.HasValue)
                {
                    campaign.CampaignScheduledDate = nextCampaignScheduleDate;
                }
                else
                {
                    campaign.CampaignScheduledDate = scheduleDate;
                }
            }
            campaign.SpecialComments = txtSpecialComments.Text;
            //Campaign Sent
            if (hdnStatus.Value != EnumHelper.GetCampaignStatusName(CampaignStatus.Submitted) && campaign.Status == CampaignStatus.Submitted)
            {
                try
                {
                    Stopwatch tmeter = Stopwatch.StartNew();
                    campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProvider(campaign);
                    long tms = tmeter.ElapsedMilliseconds;
                    tmeter.Stop();
                    campaign.Status = CampaignStatus.MaterialsReceived;
                    if (campaign.NotifiedStatus != campaign.Status)
                    {
                        _bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                    }
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.StatusChanged, "Changed to Materials Received status through Add Campaign page. Time : " + tms.ToString());

                }
                catch (BulkEmailException ex)
                {
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Error, "Failed when changing to Materials Received status. " + ex.Message);
                    throw ex;
                }
            }

            //Managed Campaign Sent
            if (hdnStatus.Value != EnumHelper.GetCampaignStatusName(CampaignStatus.PublishAndDeploy) && campaign.Status == CampaignStatus.PublishAndDeploy)
            {
                try
                {
                    Stopwatch tmeter = Stopwatch.StartNew();

                    campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProvider(campaign);
                    long tms = tmeter.ElapsedMilliseconds;
                    tmeter.Stop();

                    if (campaign.NotifiedStatus != campaign.Status)
                    {
                        _bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                    }
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.StatusChanged, "Changed to Publish and Deploy status through Add Campaign page. Time : " + tms.ToString());
                }
                catch (BulkEmailException ex)
                {
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Error, "Failed when changing to Publish and Deploy status. " + ex.Message);
                    throw ex;
                }

            }

            //Campaign Update Email when additional information is added or updated.
            if ((hdnStatus.Value == EnumHelper.GetCampaignStatusName(CampaignStatus.PublishAndDeploy) || hdnStatus.Value == EnumHelper.GetCampaignStatusName(CampaignStatus.Scheduled)) && campaign.Status == CampaignStatus.MaterialsReceived)
            {
                try
                {
                    BulkEmailProviderHelper.RollbackCampaignOnProvider(campaign, (CampaignStatus)EnumHelper.GetCampaignStatusByText(hdnStatus.Value));
                    campaign.Locked = false;
                    campaign.ProviderCampaignId = null;
                    Stopwatch tmeter = Stopwatch.StartNew();
                    campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProvider(campaign);
                    long tms = tmeter.ElapsedMilliseconds;
                    tmeter.Stop();
                    if (campaign.NotifiedStatus != campaign.Status)
                    {
                        _bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                    }
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.StatusChanged, "Changed to Up For Review status through Add Campaign page. Time : " + tms.ToString());
                }
                catch (BulkEmailException ex)
                {
                    _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Error, "Failed when roll back campaign on provider. " + ex.Message);
                    throw ex;
                }
            }

            // The campaign is stored only after the provider steps, so a provider failure leaves
            // it unsaved. The event is logged as a create or an update depending on whether the
            // page had a campaign id.
            _bulkEmailService.SaveCampaign(campaign);
            if (CampaignId == 0)
            {
                _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Create, "Created through Add Campaign page");
            }
            else
            {
                _bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Update, "Updated through Add Campaign page");
            }

            ContentToContentCollection contentToContentCollection = _contentService.GetContentToContentCollection(ContentType.Product, ContentType.Campaign, campaign.Id.ToString(CultureInfo.InvariantCulture));
            // A vendor link is written only when both the vendor text and the hidden vendor id are
            // present. The first existing link is repointed; otherwise a new Campaign-to-Product
            // link is created for the current site.
            if (!string.IsNullOrEmpty(txtVendorName.Text) && !string.IsNullOrEmpty(hdnVendorId.Value))
            {
                if (contentToContentCollection.Count == 0)
                {
                    ContentToContent entity = new ContentToContent();
                    entity.ContentId = campaign.Id;
                    entity.ContentType = ContentType.Campaign;
                    entity.SiteId = AdminContext.Current.Site.Id;
                    // The hidden field must hold a number, or Convert.ToInt32 throws.
                    entity.AssociatedContentId = Convert.ToInt32(hdnVendorId.Value, CultureInfo.InvariantCulture);
                    entity.AssociatedContentType = ContentType.Product;
                    entity.AssociatedSiteId = AdminContext.Current.Site.Id;
                    entity.Enabled = true;

                    _contentService.SaveContentToContent(entity);
                }
                else
                {
                    contentToContentCollection[0].AssociatedContentId = Convert.ToInt32(hdnVendorId.Value, CultureInfo.InvariantCulture);
                    _contentService.SaveContentToContent(contentToContentCollection[0]);
                }
            }

            // A status-change email is sent whenever the saved status differs from NotifiedStatus.
            // The provider branches above apply the same test before the save.
            if (campaign.Status != campaign.NotifiedStatus)
            {
                _bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
            }

            //If the the campaign is new then we need to add existing campaign content to the new campaign.
            CopyContentFromCampaignType(campaign);

            return campaign;
        }


        /// <summary>
        /// Copies the content from campaign type.
        /// </summary>
        /// <param name="campaign">The campaign.</param>
        private void CopyContentFromCampaignType(Campaign campaign)
        {
            // Content is copied only when the campaign has none of its own, so this step does
            // nothing once content exists. That makes it safe to call on every save.
            CampaignContentCollection campaignContents = _bulkEmailService.GetCampaignContentList(ContentType.Campaign, campaign.Id);
            if (campaignContents.Count == 0)
            {
                campaignContents = _bulkEmailService.GetCampaignContentList(ContentType.CampaignType, campaign.CampaignTypeId);
                foreach (CampaignContent cc in campaignContents)
                {
                    // Each campaign type content row gets Id set to 0 and is rebound to this
                    // campaign before SaveCampaignContent is called.
                    cc.Id = 0;
                    cc.ContentType = ContentType.Campaign;
                    cc.ContentId = campaign.Id;
                    _bulkEmailService.SaveCampaignContent(cc);
                }
            }
        }

        /// <summary>
        /// Gets the type of the dialog container CSS class. Override for new button designs
        /// </summary>
        /// <value></value>
        public override string DialogContainerCssClass
        {
            get
            {
                // New campaigns use the "campaignWorkFlow" container class; existing ones keep the
                // base class.
                if (CampaignId == 0)
                {
                    return "campaignWorkFlow";
                }
                else
                {
                    return base.DialogContainerCssClass;
                }
            }
        }

        private void DeleteOrUpdateOldTemplateCampaignContent(int campaignId, int oldTemplateId, int newTemplateId)
        {

            // All of the campaign's content is loaded, but only rows tied to oldTemplateId are
            // changed; content under other templates is left alone.
            CampaignContentCollection oldCampaignContents = _bulkEmailService.GetCampaignContentList(ContentType.Campaign, campaignId);

            EmailTemplatePaneCollection newTemplatePanes = _bulkEmailService.GetEmailTemplatePanes(newTemplateId);
            
            foreach (CampaignContent content in oldCampaignContents)
            {
                if (content.EmailTemplateId == oldTemplateId)
                {
                    //If the new template has the same pane we can update the template id of old content
                    if (newTemplatePanes.FirstOrDefault(x => x.Pane == content.Pane) != null)
                    {
                        content.EmailTemplateId = newTemplateId;
                        _bulkEmailService.SaveCampaignContent(content);
                    }
                    else //we need to delete the old content because the old pane has been removed.
                    {
                        _bulkEmailService.DeleteCampaignContent(content.Id);
                    }
                }
            }
        }
        #endregion
    }
}
