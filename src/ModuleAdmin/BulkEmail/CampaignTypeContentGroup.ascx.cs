/*
 * An admin dialog that lists, adds, edits and deletes the content groups of one campaign type,
 * with the campaign type id read from the "cmptypeid" query value. The first request fills the
 * content type dropdown and binds the grid. An edit command puts the chosen group's id in
 * ViewState and copies the group into the form. Save rebuilds the entity from the form, rejects a
 * name already used in the same campaign type, stores it through BulkEmailService, then clears the
 * form and rebinds the grid. Permissions are checked when grid buttons are rendered and again on
 * the server when a command or save runs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignTypeContentGroup : DialogBase
    {
        /// <summary>
        /// Default truncation length written into the form by ClearControls, kept as text because
        /// it goes straight into a TextBox.
        /// </summary>
        private const string TruncateLength = "100";

        private readonly BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Cache for CampaignTypeId; 0 means not parsed yet or no valid id in the query string.
        /// </summary>
        private int _campaignTypeId;
        /// <summary>
        /// Null until CampaignTypeWorkFlow is first read, then holds the result for the rest of the
        /// request.
        /// </summary>
        private bool? _campaignTypeWorkFlow;

        private int CampaignTypeId
        {
            get
            {
                string id = Request.QueryString["cmptypeid"];

                int cmptypeid = 0;

                // While the cache is still 0 or less, the query string is parsed again on each
                // read; a missing or non-numeric value leaves 0, and LoadContentGroupList then
                // binds nothing.
                if (_campaignTypeId <= 0 && int.TryParse(id, out cmptypeid))
                {
                    _campaignTypeId = cmptypeid;
                }
                return _campaignTypeId;
            }
        }

        private bool CampaignTypeWorkFlow
        {
            get
            {
                if (_campaignTypeWorkFlow == null)
                {
                    _campaignTypeWorkFlow = false;
                    // Any non-empty "n" value turns the workflow mode on; its content is never
                    // inspected.
                    if (!String.IsNullOrEmpty(Request.QueryString["n"]))
                    {
                        _campaignTypeWorkFlow = true;
                    }
                }
                return _campaignTypeWorkFlow.Value;
            }
        }

        /// <summary>
        /// Kept in ViewState so the group being edited survives postbacks: after an edit command
        /// with id 42, the save postback reads 42 and updates that group. 0 means the form
        /// describes a new group.
        /// </summary>
        private int CampaignTypeContentGroupId
        {
            get
            {
                int campaignTypeContentGroupId = 0;
                if (ViewState["CampaignTypeContentGroupId"] != null)
                {
                    campaignTypeContentGroupId = Convert.ToInt32(ViewState["CampaignTypeContentGroupId"], CultureInfo.InvariantCulture);
                }
                return campaignTypeContentGroupId;
            }
            set
            {
                ViewState["CampaignTypeContentGroupId"] = value;
            }
        }

        public override string Title
        {
            get
            {
                // If no campaign type is found for the id, the title falls back to the text
                // without a name.
                var campaignTypeService = _bulkEmailService.GetCampaignType(_campaignTypeId);
                if (campaignTypeService != null)
                {
                    return "Add/Edit Content Groups - " + campaignTypeService.Name;
                }
                return "Add/Edit Content Groups";
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Ok;
            }
        }

        /// <summary>
        /// Only closes the dialog with an Ok result; it saves nothing, since saving is done by the
        /// separate save button.
        /// </summary>
        public override void OnOk()
        {
            OnDialogEvent(this, DialogEventResult.Ok, String.Empty, true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Dropdown items and grid rows are restored from view state on postback, so adding the
            // items again would duplicate the dropdown entries.
            if (!IsPostBack)
            {
                PopulateContentTypes();
                LoadContentGroupList();
            }
        }

        private void LoadContentGroupList()
        {
            if (CampaignTypeId > 0)
            {
                var campaignTypeContentGroupCollection = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(CampaignTypeId);
                gvContentGroups.DataSource = campaignTypeContentGroupCollection;
                gvContentGroups.DataBind();
            }
        }

        private void LoadCampaignTypeContentGroup()
        {
            if (CampaignTypeContentGroupId > 0)
            {
                var campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(CampaignTypeContentGroupId);
                if (campaignTypeContentGroup != null)
                {
                    txtGroupName.Text = campaignTypeContentGroup.Name;
                    txtTitle.Text = campaignTypeContentGroup.Title;
                    // MaxContent is nullable; when it is null the max textbox is left as it is.
                    if (campaignTypeContentGroup.MaxContent != null)
                    {
                        txtMaxContent.Text = campaignTypeContentGroup.MaxContent.Value.ToString(CultureInfo.InvariantCulture);
                    }
                    txtMinContent.Text = campaignTypeContentGroup.MinContent.ToString(CultureInfo.InvariantCulture);
                    txtTruncationLength.Text = campaignTypeContentGroup.TruncationLength.ToString(CultureInfo.InvariantCulture);
                    // The value must match one of the integer strings added in
                    // PopulateContentTypes.
                    ddlContentType.SelectedValue = ((int)campaignTypeContentGroup.ContentType).ToString(CultureInfo.InvariantCulture);
                    chkEnabled.Checked = campaignTypeContentGroup.Enabled;
                }
            }
            else
            {
                ClearControls();
            }
        }

        private void ClearControls()
        {
            // Resetting the id switches the form to add mode, so the next save inserts a new
            // group.
            CampaignTypeContentGroupId = 0;
            txtGroupName.Text = string.Empty;
            txtTitle.Text = string.Empty;
            txtMaxContent.Text = string.Empty;
            txtMinContent.Text = string.Empty;
            txtTruncationLength.Text = TruncateLength;
            chkEnabled.Checked = true;
        }

        private void PopulateContentTypes()
        {
            // Each item shows the enum name and carries the enum's integer as invariant text,
            // which the save handler parses and casts back to ContentType.
            ddlContentType.Items.Add(new ListItem(ContentType.Text.ToString(), ((int)ContentType.Text).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Date.ToString(), ((int)ContentType.Date).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.HyperLink.ToString(), ((int)ContentType.HyperLink).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Number.ToString(), ((int)ContentType.Number).ToString(CultureInfo.InvariantCulture)));
        }

        protected void gvContentGroups_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var campaignTypeContentGroup = (VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup)e.Row.DataItem;
            // Header and footer rows have no DataItem, so the cast gives null and the row is
            // skipped.
            if (campaignTypeContentGroup != null)
            {
                var lblContentType = e.Row.FindControl("lblContentType") as Label;
                if (lblContentType != null)
                {
                    lblContentType.Text = campaignTypeContentGroup.ContentType.ToString();
                }

                var lbtnEdit = e.Row.FindControl("lbtnEdit") as LinkButton;
                if (lbtnEdit != null)
                {
                    // Without Edit permission the button is disabled and gets no CommandArgument,
                    // so a row command from it would fail the id parse.
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Edit))
                    {
                        lbtnEdit.CommandArgument = campaignTypeContentGroup.Id.ToString(CultureInfo.InvariantCulture);

                    }
                    else
                    {
                        lbtnEdit.Enabled = false;
                    }

                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                    {
                        string confirmMsg = "return confirm('Are you sure to delete {0}?');";
                        // The name is JavaScript-string encoded so quotes in it cannot end the
                        // confirm string early; a name O'Neil becomes O\'Neil inside the script.
                        lbtnDelete.Attributes.Add("onclick", string.Format(CultureInfo.InvariantCulture, confirmMsg, System.Web.HttpUtility.JavaScriptStringEncode(campaignTypeContentGroup.Name)));
                        lbtnDelete.CommandArgument = campaignTypeContentGroup.Id.ToString(CultureInfo.InvariantCulture);

                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                    }
                }
            }
        }

        protected void gvContentGroups_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int contentGroupId = 0;
            // Both commands carry the group id; an argument that is not a number means neither
            // command runs.
            if (int.TryParse(e.CommandArgument.ToString(), out contentGroupId))
            {
                if (e.CommandName == "DeleteContentGroup")
                {
                    // Permission is checked again here because a disabled button does not stop a
                    // postback from being sent.
                    if (!AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                    {
                        Helpers.NotifyHelper.SetMessage("No enough permission.", "error");
                        return;
                    }

                    var campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(contentGroupId);
                    try
                    {
                        // A group that no longer exists is passed over without any message.
                        if (campaignTypeContentGroup != null)
                        {
                            _bulkEmailService.DeleteCampaignTypeContentGroup(contentGroupId);
                            Helpers.NotifyHelper.SetMessage("Campaign type content group '" + campaignTypeContentGroup.Name + "' deleted.", "ok");
                            LoadContentGroupList();
                            // Clearing after delete keeps the form from still pointing at the
                            // deleted id.
                            ClearControls();
                        }
                    }
                    catch (DataException dx)
                    {
                        Log.Error(dx);
                        Helpers.NotifyHelper.SetMessage("Please remove this campaign type content group from the associated campaigns first.", "error");
                    }
                }

                if (e.CommandName == "EditContentGroup")
                {
                    var lnkEdit = e.CommandSource as LinkButton;
                    if (lnkEdit != null)
                    {
                        // The client id of the clicked link is kept in a hidden field for the
                        // page's client side.
                        hdnEditButton.Value = lnkEdit.ClientID;
                    }
                    CampaignTypeContentGroupId = contentGroupId;
                    LoadCampaignTypeContentGroup();
                }
            }
        }

        protected void btnSaveCampaignTypeContentGroup_Click(object sender, EventArgs e)
        {
            // Needs Add permission for a new group and Edit permission for an existing one, as
            // decided by IsAutherized.
            if (IsAutherized())
            {
                var campaignTypeContentGroup = new VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup();
                if (CampaignTypeContentGroupId > 0)
                {
                    // An existing group is loaded and changed in place, so fields not set below
                    // keep their stored values; a new group only gets its campaign type id.
                    campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(CampaignTypeContentGroupId);
                }
                else
                {
                    campaignTypeContentGroup.CampaignTypeId = CampaignTypeId;
                }

                string contentGroupName = txtGroupName.Text.Trim();
                // Names are compared exactly after trimming, within this campaign type only; the
                // group's own Id is excluded so an edited group can keep its name.
                var servicetContentGroup = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(CampaignTypeId).FirstOrDefault(cg => cg.Name == contentGroupName && cg.Id != campaignTypeContentGroup.Id);
                if (servicetContentGroup != null)
                {
                    Helpers.NotifyHelper.SetMessage("Content group with the same name already exists.", "error");
                }
                else
                {
                    campaignTypeContentGroup.Name = contentGroupName;
                    campaignTypeContentGroup.Title = txtTitle.Text.Trim();

                    int maxContent = 0;
                    // An empty or non-numeric max value is stored as null rather than rejected.
                    if (int.TryParse(txtMaxContent.Text.Trim(), out maxContent))
                    {
                        campaignTypeContentGroup.MaxContent = maxContent;
                    }
                    else
                    {
                        campaignTypeContentGroup.MaxContent = null;
                    }


                    int minContent = 0;
                    if (int.TryParse(txtMinContent.Text.Trim(), out minContent))
                    {
                        campaignTypeContentGroup.MinContent = minContent;
                    }
                    else
                    {
                        // Min content is required; on a bad value the handler returns before
                        // anything is saved.
                        Helpers.NotifyHelper.SetMessage("Please enter valid min content.", "error");
                        return;
                    }

                    int truncationLength = 0;
                    if (int.TryParse(txtTruncationLength.Text.Trim(), out truncationLength))
                    {
                        campaignTypeContentGroup.TruncationLength = truncationLength;
                    }
                    else
                    {
                        Helpers.NotifyHelper.SetMessage("Please enter valid truncation length.", "error");
                        return;
                    }

                    int csontentType = 0;
                    if (int.TryParse(ddlContentType.SelectedValue, out csontentType))
                    {
                        // The cast does not check that the integer is a defined ContentType
                        // member; the dropdown only offers the four added in PopulateContentTypes.
                        campaignTypeContentGroup.ContentType = (ContentType)csontentType;
                    }
                    else
                    {
                        Helpers.NotifyHelper.SetMessage("Please select valid content type.", "error");
                        return;
                    }
                    campaignTypeContentGroup.Enabled = chkEnabled.Checked;

                    try
                    {
                        _bulkEmailService.SaveCampaignTypeContentGroup(campaignTypeContentGroup);
                        // The message uses the untrimmed textbox text, while the stored name is
                        // trimmed.
                        OnDialogEvent(this, DialogEventResult.Success, "Campaign type content group '" + txtGroupName.Text + "' saved.");
                        // Clearing before rebinding leaves the form in add mode with the updated
                        // list shown.
                        ClearControls();
                        LoadContentGroupList();
                    }
                    catch (DataException dx)
                    {
                        Log.Error(dx);
                        OnDialogEvent(this, DialogEventResult.Failed, "Campaign type content group '" + txtGroupName.Text + "' save failed.");
                    }
                }
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Failed, "No enough permission.");
            }
        }

        private bool IsAutherized()
        {
            var isAuthorized = false;
            var isEditionrized = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Edit);
            var isAddAutherized = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Add);
            // Example: a user with Add permission only may save when the id is 0 but not when it
            // is 42, and Edit permission alone allows only the second case.
            if ((isAddAutherized && CampaignTypeContentGroupId == 0) || (isEditionrized && CampaignTypeContentGroupId > 0))
            {
                isAuthorized = true;
            }
            return isAuthorized;
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Also drops the edited id, so Reset turns an edit back into a new entry.
            ClearControls();
        }

        public override string DialogContainerCssClass
        {
            get
            {
                // Workflow mode replaces the base dialog's container class with its own.
                if (CampaignTypeWorkFlow)
                {
                    return "campaignTypeWorkFlow";
                }
                return base.DialogContainerCssClass;
            }
        }
    }
}
