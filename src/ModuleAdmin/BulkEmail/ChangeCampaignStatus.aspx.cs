/*
 * Lets an administrator change a bulk email campaign's status from a dialog. On first display it
 * reads the campaign id from the query string, loads the campaign, fills the status drop-down with
 * the statuses reachable from the current one, and stores the current status name in a hidden
 * field. On save it reloads the campaign and validates the chosen status. It then compares the
 * hidden field's original status name with the new status to choose between a provider push, a
 * provider rollback and re-push, or a plain save. It reports each outcome through OnDialogEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.BulkEmail;


namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class ChangeCampaignStatus : DialogBase
    {
        #region Variables
        /// <summary>
        /// Cached campaign id parsed from the "cmpid" query string value; 0 means not yet parsed,
        /// missing or not a valid integer.
        /// </summary>
        private int _campaignId;
        /// <summary>
        /// Service instance used for every campaign read, save, log and notification on this page.
        /// </summary>
        private BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Set only by DisplayCampaignData on the first, non-postback load, so it stays null on
        /// postbacks and OnSave reads the campaign again itself.
        /// </summary>
        private Campaign _campaign;
        /// <summary>
        /// Backing value for Title, filled by SetTitle on every load.
        /// </summary>
        private string _title = string.Empty;

        protected DropDownList ddlStatus;
        /// <summary>
        /// Holds the display name of the campaign's status as it was when the dialog was first
        /// shown; OnSave compares against this text to detect which transition is being made.
        /// </summary>
        protected HiddenField hdnStatus;
        protected TextBox txtSpecialComments;

        #endregion

        #region Override Properties
        public override string Title
        {
            get
            {
                return this._title;
            }
        }
        #endregion

        #region Private Properties
        private int CampaignId
        {
            get
            {
                // Reads the query string on every call, but it is parsed only while the cached id
                // is still 0.
                string cmpid = Request.QueryString["cmpid"];
                int campaignId = 0;

                // A missing or non-numeric cmpid leaves the id at 0, and 0 is then passed on to
                // GetCampaign.
                if (_campaignId == 0 && !string.IsNullOrEmpty(cmpid))
                {
                    if (Int32.TryParse(cmpid, out campaignId))
                    {
                        _campaignId = campaignId;
                    }
                }

                return _campaignId;
            }
        }
        #endregion

        #region Life cycle Events

        #region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (IsPostBack == false)
            {
                DisplayCampaignData();
            }

            // Runs on postbacks too, where _campaign is null, so the title then falls back to the
            // plain "Campaign Status" text.
            SetTitle();
        }
        #endregion

        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the dialog title from the loaded campaign's name, for example "Campaign Status -
        /// Spring Sale" for a campaign named Spring Sale.
        /// </summary>
        private void SetTitle()
        {
            if (_campaign != null)
            {
                this._title = "Campaign Status - " + _campaign.Name;
            }
            else
            {
                this._title = "Campaign Status";
            }
        }

        /// <summary>
        /// Fills the drop-down with the statuses the user may move to from the given status, always
        /// listing the current status first so it can be preselected. Each item value is a number
        /// that OnSave casts back to CampaignStatus, so each number must match the integer of the
        /// status named beside it. Statuses with no case here add no items.
        /// </summary>
        private void PopulateCampaignStatuses(CampaignStatus status)
        {

            switch (status)
            {
                #region New
                // A new campaign may stay New or move to Draft, Archived or Deleted.
                case CampaignStatus.New:

                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.New), (1).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Draft), (2).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Archived), (8).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deleted), (9).ToString(CultureInfo.InvariantCulture)));

                    break;
                #endregion

                #region Draft

                // Same choices as New, with Draft listed first as the current status.
                case CampaignStatus.Draft:

                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Draft), (2).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.New), (1).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Archived), (8).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deleted), (9).ToString(CultureInfo.InvariantCulture)));

                    break;
                #endregion

                #region MaterialsReceived

                case CampaignStatus.MaterialsReceived:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), (3).ToString(CultureInfo.InvariantCulture)));
                    // Approved is offered only while the campaign is enabled, so a disabled
                    // campaign cannot be approved from this dialog.
                    if (_campaign.Enabled)
                    {
                        ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Approved), (4).ToString(CultureInfo.InvariantCulture)));
                    }

                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.New), (1).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Archived), (8).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deleted), (9).ToString(CultureInfo.InvariantCulture)));
                    break;
                #endregion

                #region Approved

                // From Approved the campaign can go back to New or MaterialsReceived, move forward
                // to Deploying, or be archived or deleted.
                case CampaignStatus.Approved:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Approved), (4).ToString(CultureInfo.InvariantCulture)));

                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.New), (1).ToString(CultureInfo.InvariantCulture)));

                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), (3).ToString(CultureInfo.InvariantCulture)));

                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deploying), (5).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Archived), (8).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deleted), (9).ToString(CultureInfo.InvariantCulture)));
                    break;
                #endregion

                #region Deploying

                // A deploying campaign can only stay as it is or go back to MaterialsReceived,
                // which OnSave handles as a provider rollback.
                case CampaignStatus.Deploying:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deploying), (5).ToString(CultureInfo.InvariantCulture)));

                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), (3).ToString(CultureInfo.InvariantCulture)));
                    break;
                #endregion

                #region TestCampaignSending

                // Like Deploying, the only way out is back to MaterialsReceived through the
                // rollback path in OnSave.
                case CampaignStatus.TestCampaignSending:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.TestCampaignSending), (7).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.MaterialsReceived), (3).ToString(CultureInfo.InvariantCulture)));
                    break;
                #endregion

                #region Archived

                // An archived campaign can be deleted or reopened as Draft or New.
                case CampaignStatus.Archived:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Archived), (8).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deleted), (9).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Draft), (2).ToString(CultureInfo.InvariantCulture)));
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.New), (1).ToString(CultureInfo.InvariantCulture)));
                    break;
                #endregion

                #region Deleted

                // Deleted offers only itself, so a deleted campaign cannot be moved to any other
                // status here.
                case CampaignStatus.Deleted:
                    ddlStatus.Items.Add(new ListItem(EnumHelper.GetCampaignStatusName(CampaignStatus.Deleted), (9).ToString(CultureInfo.InvariantCulture)));
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Loads the campaign and fills the controls. The drop-down must be filled before
        /// SelectedValue is set, because the current status is selected by its integer value among
        /// the items just added.
        /// </summary>
        private void DisplayCampaignData()
        {
            _campaign = bulkEmailService.GetCampaign(this.CampaignId);
            if (_campaign != null)
            {

                this.PopulateCampaignStatuses(_campaign.Status);
                ddlStatus.SelectedValue = ((int)_campaign.Status).ToString(CultureInfo.InvariantCulture);
                txtSpecialComments.Text = _campaign.SpecialComments;
                // Stores the status name rather than its number; OnSave converts it back with
                // GetCampaignStatusByText when it needs the enum.
                hdnStatus.Value = EnumHelper.GetCampaignStatusName(_campaign.Status);

            }
        }

        /// <summary>
        /// Returns all failed checks for moving the campaign to selectedStatus as one concatenated
        /// message, or an empty string when every check passes. OnSave saves only on an empty
        /// result.
        /// </summary>
        private string ValidateStatusData(int selectedStatus, Campaign campaign)
        {
            StringBuilder validationMessage = new StringBuilder();
            if (campaign != null)
            {
                // Owners are required only when the new status differs from the status last
                // notified, since that change sends a status email to them.
                if (campaign.NotifiedStatus != (CampaignStatus)selectedStatus)
                {
                    CampaignUserCollection users = bulkEmailService.GetCampaignUsers(this.CampaignId);
                    if (users.Count == 0)
                    {

                        validationMessage.Append("Campaign owners not given for selected campaign. ");
                    }
                }

                // Approval also needs a provider campaign id and at least one bulk email list for
                // the campaign's site.
                if (selectedStatus == (int)CampaignStatus.Approved)
                {

                    if (String.IsNullOrEmpty(campaign.ProviderCampaignId))
                    {
                        validationMessage.Append("Provider campaign id is not set.");
                    }

                    BulkEmailListCollection bulkEmailLists = bulkEmailService.GetBulkEmailLists(campaign.SiteId);
                    if (bulkEmailLists.Count == 0)
                    {
                        validationMessage.Append("Bulk Email list is not given for the selected campaign. ");
                    }

                }

                // Draft and Approved both get the full content, schedule, segment and type checks;
                // other statuses skip them.
                if (selectedStatus == (int)CampaignStatus.Draft || selectedStatus == (int)CampaignStatus.Approved)
                {
                    ValidateCampaign(campaign, validationMessage);

                }

            }
            else
            {
                validationMessage.Append("Not a valid campaign. ");
            }



            return validationMessage.ToString();
        }

        /// <summary>
        /// Appends a message to returnMessage for each content, schedule, segment or campaign type
        /// problem found; it returns nothing and never clears earlier messages.
        /// </summary>
        private void ValidateCampaign(Campaign campaign, StringBuilder returnMessage)
        {
            // Template content is looked up by this campaign's id; only when there is none does
            // the check fall back to standard content looked up by the campaign type id.
            CampaignContentCollection campaignContents = bulkEmailService.GetCampaignContentList(ContentType.TemplateContent, this.CampaignId);

            if (campaignContents.Count == 0)
            {
                campaignContents = bulkEmailService.GetCampaignContentList(ContentType.StandardContent, campaign.CampaignTypeId);

                if (campaignContents.Count == 0)
                {
                    returnMessage.Append("Please set campaign content for selected campaign. ");
                }
                else
                {
                    bool isEmptyContent = CheckForEmptyCampaignContent(campaignContents);
                    if (isEmptyContent)
                    {
                        returnMessage.Append("Campaign content can not be empty. ");
                    }
                }
            }
            else
            {
                bool isEmptyContent = CheckForEmptyCampaignContent(campaignContents);
                if (isEmptyContent)
                {
                    returnMessage.Append("Campaign content can not be empty. ");
                }
            }


            // Each content group of the campaign type sets how many content items the campaign
            // must supply for it.
            CampaignTypeContentGroupCollection _campaignTypeContentGroups = bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);

            foreach (VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup item in _campaignTypeContentGroups)
            {
                CampaignContentDataCollection contentData = bulkEmailService.GetCampaignContentDataList(campaign.Id, item.Id);

                // With MinContent 2 and MaxContent 5, six items fail the maximum check, one item
                // fails the minimum check, and two to five pass. A group with no MaxContent has no
                // upper limit.
                if (contentData.Count >= item.MinContent)
                {

                    if (item.MaxContent.HasValue && (item.MaxContent.GetValueOrDefault() < contentData.Count))
                    {
                        returnMessage.Append("Campaign content group '" + item.Name + "' has more than maximum item specified. ");
                    }


                }
                else
                {

                    returnMessage.Append("Campaign content group '" + item.Name + "' has less than minimum item specified. ");
                }
            }

            if (!campaign.CampaignScheduledDate.HasValue)
            {
                returnMessage.Append("Please set campaign schedule date. ");
            }

            CampaignSegmentCollection segments = bulkEmailService.GetCampaignSegments(this.CampaignId);

            if (segments.Count == 0)
            {
                returnMessage.Append("Please set segments for selected campaign. ");
            }

            // If the campaign type is not found, the schedule, enabled and bulk email type checks
            // below are all skipped without a message.
            CampaignType campaignType = bulkEmailService.GetCampaignType(campaign.CampaignTypeId);

            if (campaignType != null)
            {
                if (!campaignType.ScheduleId.HasValue)
                {
                    returnMessage.Append("Campaign Type set to this campaign does not have a schedule. ");
                }

                if (!campaignType.Enabled)
                {
                    returnMessage.Append("Campaign Type set to this campaign is not enabled. ");
                }

                // The campaign type's bulk email type must be enabled as well as the campaign type
                // itself.
                BulkEmailType bulkEmailType = bulkEmailService.GetBulkEmailType(campaignType.BulkEmailTypeId);

                if (!bulkEmailType.Enabled)
                {
                    returnMessage.Append("Bulk Email Type set to this campaign is not enabled. ");
                }

            }
        }

        /// <summary>
        /// Returns true only when every item's Content is null or empty; a single non-empty item
        /// makes it false. ValidateCampaign calls it only with a non-empty collection.
        /// </summary>
        private bool CheckForEmptyCampaignContent(CampaignContentCollection campaignContents)
        {
            bool isEmpty = true;

            foreach (CampaignContent item in campaignContents)
            {
                if (!String.IsNullOrEmpty(item.Content))
                {
                    isEmpty = false;
                }
            }

            return isEmpty;
        }
        #endregion

        #region Dialog Override Methods

        #region OnSave
        /// <summary>
        /// Saves the new status and special comments after validation. The campaign is read again
        /// here because _campaign is not loaded on postbacks. The hidden field's original status
        /// and the new status pick one of four branches, and each branch ends by raising
        /// OnDialogEvent with Ok or Error.
        /// </summary>
        public override void OnSave()
        {
            Campaign campaign = bulkEmailService.GetCampaign(this.CampaignId);
            if (campaign != null)
            {
                // The selected value is one of the numeric strings added in
                // PopulateCampaignStatuses.
                string validationMessage = ValidateStatusData(int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture), campaign);
                if (String.IsNullOrEmpty(validationMessage))
                {
                    // Status and comments are set on the campaign before branching, so every
                    // branch saves them.
                    campaign.Status = (CampaignStatus)int.Parse(ddlStatus.SelectedValue, CultureInfo.InvariantCulture);
                    campaign.SpecialComments = txtSpecialComments.Text.Trim();

                    // Choosing Draft from any other status pushes the campaign to the provider and
                    // then stores MaterialsReceived, so the campaign never ends up saved as Draft
                    // on this path.
                    if ((this.hdnStatus.Value != EnumHelper.GetCampaignStatusName(CampaignStatus.Draft)) && campaign.Status == CampaignStatus.Draft)
                    {
                        try
                        {
                            System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
                            // The provider call comes before SaveCampaign, so a BulkEmailException
                            // here leaves the stored campaign unchanged and only the failure is
                            // logged.
                            campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProvider(campaign);
                            // The elapsed time is read before Stop, and the milliseconds are
                            // written into the provider update log entry.
                            long updateCampaignOnProviderTime = stopWatch.ElapsedMilliseconds;
                            stopWatch.Stop();
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.UpdatedOnBulkEmailProvider, "Updated after changing to Materials Received status. Time : " + updateCampaignOnProviderTime.ToString());
                            campaign.Status = CampaignStatus.MaterialsReceived;

                            bulkEmailService.SaveCampaign(campaign);
                            // The status email is sent only when the new status differs from the
                            // one last notified.
                            if (campaign.NotifiedStatus != campaign.Status)
                            {
                                bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                            }
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.StatusChanged, "Changed to Materials Received status through Change Campaign Status page");
                            this.OnDialogEvent(this, DialogEventResult.Ok, "Campaign status saved.", true);
                        }
                        catch (BulkEmailException ex)
                        {
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Failed, "Failed when changing to Materials Received status. " + ex.Message);
                            Log.Error(ex);
                            this.OnDialogEvent(this, DialogEventResult.Error, ex.Message);
                        }
                    }
                    else if ((this.hdnStatus.Value != EnumHelper.GetCampaignStatusName(CampaignStatus.Deploying)) && campaign.Status == CampaignStatus.Deploying)
                    {
                        try
                        {
                            System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
                            campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProvider(campaign);
                            long updateCampaignOnProviderTime = stopWatch.ElapsedMilliseconds;
                            stopWatch.Stop();
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.UpdatedOnBulkEmailProvider, "Updated after changing to Publish and Deploy status. Time : " + updateCampaignOnProviderTime.ToString());

                            // Status is already Deploying at this point; it is assigned again
                            // before the save.
                            campaign.Status = CampaignStatus.Deploying;
                            bulkEmailService.SaveCampaign(campaign);
                            if (campaign.NotifiedStatus != campaign.Status)
                            {
                                bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                            }
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.StatusChanged, "Changed to Publish and Deploy status through Change Campaign Status page");
                            this.OnDialogEvent(this, DialogEventResult.Ok, "Campaign status saved.", true);
                        }
                        catch (BulkEmailException ex)
                        {
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Failed, "Failed when changing to Publish and Deploy status. " + ex.Message);
                            Log.Error(ex);
                            this.OnDialogEvent(this, DialogEventResult.Error, ex.Message);
                        }
                    }
                    else if ((hdnStatus.Value == EnumHelper.GetCampaignStatusName(CampaignStatus.Deploying) || this.hdnStatus.Value == EnumHelper.GetCampaignStatusName(CampaignStatus.TestCampaignSending)) && campaign.Status == CampaignStatus.MaterialsReceived)
                    {
                        try
                        {
                            BulkEmailProviderHelper.RollbackCampaignOnProvider(campaign, (CampaignStatus)EnumHelper.GetCampaignStatusByText(hdnStatus.Value));
                            campaign.Locked = false;

                            // Cleared before the new push, so the update call sees no previous
                            // provider campaign id.
                            campaign.ProviderCampaignId = null;

                            System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
                            campaign.ProviderCampaignId = BulkEmailProviderHelper.UpdateCampaignOnProvider(campaign);
                            long updateCampaignOnProviderTime = stopWatch.ElapsedMilliseconds;
                            stopWatch.Stop();
                            // Logged text names Up For Review while the stored status is
                            // MaterialsReceived.
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.UpdatedOnBulkEmailProvider, "Updated after changing to Up For Review status. Time : " + updateCampaignOnProviderTime.ToString());


                            campaign.Status = CampaignStatus.MaterialsReceived;

                            bulkEmailService.SaveCampaign(campaign);
                            if (campaign.NotifiedStatus != campaign.Status)
                            {
                                bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                            }
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.StatusChanged, "Changed to Up For Review status through Change Campaign Status page");
                            this.OnDialogEvent(this, DialogEventResult.Ok, "Campaign status saved.", true);
                        }
                        catch (BulkEmailException ex)
                        {
                            // A failure in the rollback or the re-push skips SaveCampaign, so the
                            // unlock and cleared provider id are not stored.
                            bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Failed, "Failed when changing to Publish and Deploy status. " + ex.Message);
                            Log.Error(ex);
                            this.OnDialogEvent(this, DialogEventResult.Error, ex.Message);
                        }
                    }
                    else
                    {
                        bulkEmailService.SaveCampaign(campaign);
                        bulkEmailService.LogCampaignEvent(campaign, CampaignLogEvent.Updated, "Updated through Change Campaign Status page");
                        if (campaign.NotifiedStatus != campaign.Status)
                        {
                            bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                        }

                        this.OnDialogEvent(this, DialogEventResult.Ok, "Campaign status saved.", true);
                    }

                }
                else
                {
                    // Validation messages are returned to the dialog as an error, and nothing is
                    // saved.
                    this.OnDialogEvent(this, DialogEventResult.Error, validationMessage);
                }
            }
        }
        #endregion

        #endregion
    }
}
