/*
 * Runs an admin page where a user attaches content items to one bulk-email campaign, sorted into
 * the enabled content groups of that campaign's type. OnLoad reads the campaign id from the cmpid
 * query value on every request. On the first request it also fills the group dropdown, resets the
 * form and binds a repeater that shows one grid of existing entries per group. On every request it
 * registers a jQuery content-picker script that suits the selected group's content type. Grid Edit
 * commands load an entry into the form and keep its id in ViewState until Save or Reset. Save and
 * Delete check permissions, call BulkEmailService, clear the form and rebind the repeater.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddEditCampaignContentData : PageBase
    {
        #region Members
        /// <summary>
        /// Each request builds a new page instance, so these services and _campaignId start fresh
        /// on every request and postback.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Stays 0 unless OnLoad finds cmpid. It is not kept in ViewState, so the campaign is taken
        /// from the query string again on every postback.
        /// </summary>
        private int _campaignId = 0;
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        #endregion

        #region Proprieties
        /// <summary>
        /// Names the Campaign subsystem and the Add operation for this page. IsAuthorized below
        /// chooses between Add and Edit itself, depending on whether an existing entry is loaded.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Campaign;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Add;
            }
        }

        /// <summary>
        /// Holds the id of the entry being edited, where 0 means a new entry. It lives in ViewState
        /// so the id chosen by an Edit click survives until the later Save postback. The getter
        /// returns 0 when nothing was stored.
        /// </summary>
        private int CampaignContentDataId
        {
            get
            {
                int id = 0;
                if (ViewState["CampaignContentDataId"] != null)
                {
                   // The stored value is always an int written by the setter, so this conversion
                   // only unboxes it.
                   id = Convert.ToInt32(ViewState["CampaignContentDataId"], CultureInfo.InvariantCulture);
                }
                return id;
            }

            set
            {
                ViewState["CampaignContentDataId"] = value;
            }
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// OnLoad event.
        /// </summary>
        /// <param name="e">EventArgs e.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Convert.ToInt32 throws FormatException when cmpid is present but not numeric.
            if (!string.IsNullOrEmpty(Request.QueryString["cmpid"]))
            {
                _campaignId = Convert.ToInt32(Request.QueryString["cmpid"], CultureInfo.InvariantCulture);
            }

            // PopulateContentGroups must run before ClearControls. ClearControls selects the
            // empty-valued placeholder item, and a DropDownList that already holds items rejects a
            // SelectedValue it doesn't contain with ArgumentOutOfRangeException.
            if (!IsPostBack)
            {
                PopulateContentGroups();
                ClearControls();
                PopulateCampaignTypeContentGroups();
            }

            // Runs on postbacks too, because a startup script registered on an earlier request is
            // not rendered again. Posted control values are already loaded during Load, so the
            // script follows the group chosen in this postback.
            InitializeContentPicker();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Populates the content groups.
        /// </summary>
        private void PopulateContentGroups()
        {
            // The campaign is looked up only for its CampaignTypeId, which selects the content
            // groups to offer.
            var campaign = _bulkEmailService.GetCampaign(_campaignId);
            CampaignTypeContentGroupCollection campaignTypeContentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);

            // Disabled groups are left out. The Where is deferred and runs when DataBind
            // enumerates it.
            var enableContentGroups = campaignTypeContentGroups.Where(cg => cg.Enabled);
            ddlContentGroups.DataSource = enableContentGroups;
            ddlContentGroups.DataTextField = "Name";
            // The group Id becomes the item value, which InitializeContentPicker and the save path
            // later parse as an int.
            ddlContentGroups.DataValueField = "Id";
            ddlContentGroups.DataBind();

            // DataBind replaces the items, so the placeholder is appended after the bound groups
            // and selected. Its empty value fails the int parse in InitializeContentPicker, so no
            // picker script is registered, and the save handler reports it as no group chosen.
            ListItem itemSelect = ddlContentGroups.Items.FindByText("- Select -");
            if (itemSelect == null)
            {
                itemSelect = new ListItem("-Select-", string.Empty);
                itemSelect.Selected = true;
                ddlContentGroups.Items.Add(itemSelect);
            }
        }

        /// <summary>
        /// Initializes the content picker.
        /// </summary>
        private void InitializeContentPicker()
        {
            // No script is registered when the selected value is not an integer (the placeholder)
            // or when no group has that id.
            int campaignTypeContentGroupId = 0;

            if (int.TryParse(ddlContentGroups.SelectedValue, out campaignTypeContentGroupId))
            {
                VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(campaignTypeContentGroupId);
                if (campaignTypeContentGroup != null)
                {
                    string script = string.Empty;
                    // Articles use a multi-column picker that is preselected to an article type.
                    // That type is found by comparing names with spaces removed and lowercased, so
                    // a group named "White Papers" matches an article type "whitepapers". Without
                    // a match the script passes selectedArticleTypeId 0.
                    if (campaignTypeContentGroup.ContentType == ContentType.Article)
                    {
                        int articleTypeId = 0;
                        ArticleTypeCollection articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
                        ArticleType articleType = articleTypes.FirstOrDefault(x => x.ArticleTypeName.Replace(" ", string.Empty).ToLowerInvariant() == campaignTypeContentGroup.Name.Replace(" ", string.Empty).ToLowerInvariant());

                        if (articleType != null)
                        {
                            articleTypeId = articleType.Id;
                        }

                        // The jQuery selector matches text inputs whose id merely contains
                        // txtContentId, because ASP.NET prefixes the rendered client id with its
                        // naming containers.
                        script = "$(document).ready(function() {" +
                                 "var options = { siteId:VP.SiteId, pageIndex:1, pageSize:10, selectedArticleTypeId:" + articleTypeId.ToString() + ",displaySites:true, displayArticleTypes:true, type :'Article', enabled:true, isArticlePublished:true, isArticleCrossPosted:false};" +
                                 "$(\"input[type=text][id*=txtContentId]\").multiColumnContentPicker(options);" +
                                 "});";
                    }
                    else if (campaignTypeContentGroup.ContentType == ContentType.ArticleGallery)
                    {
                        // Galleries and all other content types share the plain contentPicker and
                        // pass the enum name as the type option. Only galleries show the site
                        // selector (displaySites true).
                        script = "$(document).ready(function() {" +
                                 "var options = { siteId: VP.SiteId, currentPage: '1', pageSize: '10',type : '" + campaignTypeContentGroup.ContentType.ToString() + "',enabled:'true', displaySites: true};" +
                                 "$(\"input[type=text][id*=txtContentId]\").contentPicker(options);" +
                                 "});";
                    }
                    else
                    {
                        script = "$(document).ready(function() {" +
                                 "var options = { siteId: VP.SiteId, currentPage: '1', pageSize: '10',type : '" + campaignTypeContentGroup.ContentType.ToString() + "',enabled:'true', displaySites: false};" +
                                 "$(\"input[type=text][id*=txtContentId]\").contentPicker(options);" +
                                 "});";
                    }

                    // The true argument makes ASP.NET wrap the code in script tags. The type and
                    // key pair identifies this startup script on the page.
                    Page.ClientScript.RegisterStartupScript(typeof(string), "ContentPicker", script, true);
                }
            }
        }

        /// <summary>
        /// Clears the controls.
        /// </summary>
        private void ClearControls()
        {
            // Resetting the id to 0 makes the next save an add rather than an edit of the last
            // loaded entry.
            CampaignContentDataId = 0;
            txtContentId.Text = string.Empty;
            txtSortOrder.Text = string.Empty;
            chkEnabled.Checked = true;
            // Selects the placeholder, whose value is empty. This requires that
            // PopulateContentGroups has already added it to the list.
            ddlContentGroups.SelectedValue = string.Empty;
            hdnSelectedRow.Value = string.Empty;
        }

        /// <summary>
        /// Populates the campaign type content groups.
        /// </summary>
        private void PopulateCampaignTypeContentGroups()
        {
            // Binds the same enabled groups as the dropdown, one repeater item per group. Each
            // item's grid is filled in rptrCampaignTypeContentGroup_ItemDataBound.
            var campaign = _bulkEmailService.GetCampaign(_campaignId);
            CampaignTypeContentGroupCollection campaignTypeContentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);
            var enableContentGroups = campaignTypeContentGroups.Where(cg => cg.Enabled);

            rptrCampaignTypeContentGroup.DataSource = enableContentGroups;
            rptrCampaignTypeContentGroup.DataBind();
        }

        /// <summary>
        /// Determines whether this instance is authorized.
        /// </summary>
        /// <returns>bool value.</returns>
        private bool IsAuthorized()
        {
            // A new entry (id 0) needs Add permission and a loaded entry (id above 0) needs Edit.
            // For example, a user with Add but not Edit who loaded entry 12 is refused on save.
            bool isAuthorized = false;
            bool allowEdit = AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Edit);
            bool allowAdd = AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Add);

            if ((allowAdd && CampaignContentDataId == 0) ||
                (allowEdit && CampaignContentDataId > 0))
            {
                isAuthorized = true;
            }

            return isAuthorized;
        }

        /// <summary>
        /// Populates the campaign content data.
        /// </summary>
        /// <param name="campaignContentData">The campaign content data to populate.</param>
        private void PopulateCampaignContentData(CampaignContentData campaignContentData)
        {
            // Copies the ViewState id, so the service receives 0 for a new entry and the loaded id
            // when editing.
            campaignContentData.Id = CampaignContentDataId;
            campaignContentData.CampaignId = _campaignId;
            // The caller has already checked that the dropdown value is not empty. int.Parse
            // throws FormatException on any empty or non-numeric text, so the content id and sort
            // order boxes must also hold whole numbers when this runs.
            campaignContentData.CampaignTypeContentGroupId = int.Parse(ddlContentGroups.SelectedValue, CultureInfo.InvariantCulture);
            campaignContentData.ContentId = int.Parse(txtContentId.Text.Trim(), CultureInfo.InvariantCulture);
            campaignContentData.SortOrder = int.Parse(txtSortOrder.Text.Trim(), CultureInfo.InvariantCulture);
            campaignContentData.Enabled = chkEnabled.Checked;
        }

        /// <summary>
        /// Populates the camaign type content groups.
        /// </summary>
        private void PopulateCamaignTypeContentGroups()
        {
            // Same binding as PopulateCampaignTypeContentGroups. The save and delete handlers call
            // it to refresh the grids after a change.
            var campaign = _bulkEmailService.GetCampaign(_campaignId);
            CampaignTypeContentGroupCollection campaignTypeContentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);
            var enableContentGroups = campaignTypeContentGroups.Where(cg => cg.Enabled);

            rptrCampaignTypeContentGroup.DataSource = enableContentGroups;
            rptrCampaignTypeContentGroup.DataBind();
        }

        /// <summary>
        /// Displays the CampaignContentData values.
        /// </summary>
        private void DisplayCampaignContentDataValues()
        {
            // Fills the form from the entry whose id the Edit command just stored in ViewState.
            // Nothing changes when no entry is found.
            CampaignContentData campaignContentData = _bulkEmailService.GetCampaignContentData(CampaignContentDataId);

            if (campaignContentData != null)
            {
                VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(campaignContentData.CampaignTypeContentGroupId);
                if (campaignTypeContentGroup != null)
                {
                    // The group's id must be among the dropdown items, which hold only enabled
                    // groups. DropDownList rejects any other value with
                    // ArgumentOutOfRangeException.
                    ddlContentGroups.SelectedValue = campaignTypeContentGroup.Id.ToString(CultureInfo.InvariantCulture);
                }

                txtContentId.Text = campaignContentData.ContentId.ToString(CultureInfo.CurrentCulture);
                txtSortOrder.Text = campaignContentData.SortOrder.ToString(CultureInfo.CurrentCulture);
                chkEnabled.Checked = campaignContentData.Enabled;

                // Rebuilds the picker script so it suits the content type of the loaded entry's
                // group.
                InitializeContentPicker();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the Click event of the btnSaveContent control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The e.</param>
        protected void btnSaveContent_Click(object sender, EventArgs e)
        {
            // Checks run in order: permission, then a chosen group, then that the content id fits
            // the group's content type. Only when all three pass is the entry saved. Each failure
            // sets its own error message and leaves the form as entered.
            if (this.IsAuthorized())
            {
                if (!string.IsNullOrEmpty(ddlContentGroups.SelectedValue))
                {
                    var campaignContentData = new CampaignContentData();
                    this.PopulateCampaignContentData(campaignContentData);

                    // The group is fetched again to get its ContentType, which the validation call
                    // below needs.
                    VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(campaignContentData.CampaignTypeContentGroupId);

                    // A false result keeps the entry unsaved and shows a mismatch error.
                    if (_contentService.ValidateContentTypeAndContent(campaignTypeContentGroup.ContentType, campaignContentData.ContentId))
                    {
                        _bulkEmailService.SaveCampaignContentData(campaignContentData);
                        EvlaRix.Helpers.NotifyHelper.SetMessage("Campaign content data saved.", "ok");
                        // Clearing resets the edit id to 0, and the rebind makes the grids show
                        // the saved entry.
                        ClearControls();
                        PopulateCamaignTypeContentGroups();
                    }
                    else
                    {
                        EvlaRix.Helpers.NotifyHelper.SetMessage("Content id is not matched with content type.", "error");
                    }
                }
                else
                {
                    EvlaRix.Helpers.NotifyHelper.SetMessage("Content group not selected.", "error");
                }
            }
            else
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("No enough permission.", "error");
            }
        }

        /// <summary>
        /// Closes the click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            // Goes back to the first page of the campaign list. Response.Redirect ends the current
            // response here.
            string navigateUrl = Navigation.GetCampaignListPageUrl(null, 1);
            Response.Redirect(navigateUrl);
        }

        /// <summary>
        /// Resets the click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Clears the form and the edit id without rebinding the grids, so the next save adds a
            // new entry.
            ClearControls();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlContentGroups control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void ddlContentGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reruns the picker setup for the group selected in this postback.
            InitializeContentPicker();
        }

        /// <summary>
        /// Handles the ItemDataBound event of the rptrCampaignTypeContentGroup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RepeaterItemEventArgs"/> instance containing the event data.</param>
        protected void rptrCampaignTypeContentGroup_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // DataItem is null for header and footer items, which the null check skips.
            var campaignTypeContentGroup = (VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup)e.Item.DataItem;
            if (campaignTypeContentGroup != null)
            {
                var lblContentGroup = e.Item.FindControl("lblContentGroup") as Label;
                if (lblContentGroup != null)
                {
                    // A Label writes its Text without HTML encoding, so the strong tags show the
                    // content type in bold after the group name.
                    lblContentGroup.Text = campaignTypeContentGroup.Name + " - <strong> " + campaignTypeContentGroup.ContentType.ToString() + "</strong>";
                }

                var gvCampaignContentData = e.Item.FindControl("gvCampaignContentData") as GridView;
                if (gvCampaignContentData != null)
                {
                    // Makes one service call per group to load this campaign's entries in that
                    // group.
                    CampaignContentDataCollection campaignContentData = _bulkEmailService.GetCampaignContentDataList(_campaignId, campaignTypeContentGroup.Id);
                    // A group with no entries hides both its heading label and its grid, so only
                    // groups with entries appear.
                    if (campaignContentData.Count > 0)
                    {
                        gvCampaignContentData.Visible = true;
                        lblContentGroup.Visible = true;

                        gvCampaignContentData.DataSource = campaignContentData;
                        gvCampaignContentData.DataBind();
                    }
                    else
                    {
                        gvCampaignContentData.Visible = false;
                        lblContentGroup.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvCampaignContentData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewCommandEventArgs"/> instance containing the event data.</param>
        protected void gvCampaignContentData_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // A non-numeric CommandArgument ignores the command. RowDataBound leaves the argument
            // empty on buttons the user may not use, so those fail this parse.
            int campaignContentDataId = 0;

            if (int.TryParse(e.CommandArgument.ToString(), out campaignContentDataId))
            {
                if (e.CommandName == "EditCampaignContentData")
                {
                    // The id goes into ViewState before the form is filled, because
                    // DisplayCampaignContentDataValues and the later Save both read it from there.
                    CampaignContentDataId = campaignContentDataId;
                    DisplayCampaignContentDataValues();
                    var linkButton = e.CommandSource as LinkButton;
                    if (linkButton != null)
                    {
                        // Records the clicked link's client id in the hidden field so the page
                        // keeps track of which row is being edited.
                        hdnSelectedRow.Value = linkButton.ClientID;
                    }
                }
                else if (e.CommandName == "DeleteCampaignContentData" && AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Delete))
                {
                    try
                    {
                        _bulkEmailService.DeleteCampaignContentData(campaignContentDataId);
                        EvlaRix.Helpers.NotifyHelper.SetMessage("Campaign content data deleted.", "ok");
                        // After a delete the grids are rebound and the form is cleared, so a
                        // deleted entry that was loaded for editing can't be saved back under its
                        // old id.
                        PopulateCamaignTypeContentGroups();
                        ClearControls();
                    }
                    catch (DataException)
                    {
                        EvlaRix.Helpers.NotifyHelper.SetMessage("Campaign content data delete failed.", "error");
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvCampaignContentData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvCampaignContentData_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null for header and footer rows, which the null check skips.
            var campaignContentData = (CampaignContentData)e.Row.DataItem;
            if (campaignContentData != null)
            {
                VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(campaignContentData.CampaignTypeContentGroupId);
                // The returned dictionary supplies the content name as its first key and the site
                // id as its first value.
                IDictionary<string, int> contentNameAndSiteId = _contentService.GetContentNameAndSiteId(campaignTypeContentGroup.ContentType, campaignContentData.ContentId);

                var lblContent = e.Row.FindControl("lblContent") as Label;
                // An empty dictionary leaves both the content and site labels blank.
                if (lblContent != null && contentNameAndSiteId.Count > 0)
                {
                    lblContent.Text = contentNameAndSiteId.Keys.ElementAt(0);
                }

                var lblSite = e.Row.FindControl("lblSite") as Label;
                if (lblSite != null && contentNameAndSiteId.Count > 0)
                {
                    // Shows the site as "id - name", for example site 4 named "Main" displays as
                    // "4 - Main".
                    Site site = _siteService.GetSite(contentNameAndSiteId.Values.ElementAt(0));
                    if (site != null)
                    {
                        lblSite.Text = site.Id + " - " + site.Name;
                    }
                }

                // Edit
                var lbtnEdit = e.Row.FindControl("lbtnEdit") as LinkButton;
                if (lbtnEdit != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Edit))
                    {
                        // The row's entry id becomes the argument read by
                        // gvCampaignContentData_RowCommand. Without Edit permission the button is
                        // disabled and its argument stays empty.
                        lbtnEdit.CommandArgument = campaignContentData.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnEdit.Enabled = false;
                    }
                }

                // Delete
                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Delete))
                    {
                        // Same scheme as Edit, using Delete permission.
                        lbtnDelete.CommandArgument = campaignContentData.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                    }
                }

                var lnkAssociateContent = e.Row.FindControl("lnkAssociateContent") as HyperLink;
                if (lnkAssociateContent != null)
                {
                    // The popup URL carries the content id as cid and the numeric value of the
                    // group's content type as ctid.
                    var queryParam = new Dictionary<string, string>();
                    queryParam.Add("cid", campaignContentData.ContentId.ToString(CultureInfo.InvariantCulture));
                    queryParam.Add("ctid", ((int)campaignTypeContentGroup.ContentType).ToString(CultureInfo.InvariantCulture));
                    lnkAssociateContent.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AssociateContentToCampaignContent, queryParam);
                }
            }
        }
        #endregion
    }
}
