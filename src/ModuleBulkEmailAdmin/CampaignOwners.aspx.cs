/*
 * Manages the owners of one bulk-email campaign in an admin dialog: it lists the campaign's
 * current owners, offers users of a chosen site who are not yet owners, and adds or removes owners
 * through BulkEmailService. OnInit reads the campaign id from the query string and, on first load
 * only, fills the site list, the owner grid and the user list in that order, because the user list
 * depends on both the selected site and the loaded owners. _campaignOwners is shared state:
 * DisplayCampaignOwners or the site-change handler loads it, and it must be set before
 * DisplayAdminUserList filters against it. Each add or delete reloads the owners and then the
 * users, so the grid and the drop-down stay in step. When the query string marks a new campaign,
 * the dialog shows a Save and Continue button instead of Ok; that button sends a status email if
 * needed and moves on through the campaign workflow.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core;
using VerticalPlatform.Admin.Web;
using System.Globalization;
using EvlaRix.Helpers;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Security;
using System.Web;



namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class CampaignOwners : DialogBase
    {
        /// <summary>
        /// Campaign id from the 'cmpid' query value; stays 0 when the value is missing or is not an
        /// integer, and every load and save uses it.
        /// </summary>
        private int _campaignId;

        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();

        /// <summary>
        /// Owners loaded during the current request only; handlers reload it before
        /// DisplayAdminUserList reads it.
        /// </summary>
        private CampaignUserCollection _campaignOwners;
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();


        /// <summary>
        /// Set when the 'n' query value has any non-empty content; it switches the buttons, the
        /// Save and Continue caption and the CSS class to the workflow variant.
        /// </summary>
        private bool _newCampaign;

        protected DropDownList ddlSites;
        protected DropDownList ddlUsers;
        protected Button btnAddOwner;
        protected GridView gvOwner;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!string.IsNullOrEmpty(Request.QueryString["n"]))
            {
                _newCampaign = true;
            }

            var campaignRequest = Request.QueryString["cmpid"];
            int campaignId = 0;
            // On a failed parse _campaignId keeps 0, and owner loading is then skipped.
            if (!string.IsNullOrEmpty(campaignRequest) && int.TryParse(campaignRequest, out campaignId))
            {
                _campaignId = campaignId;
            }

            if (!IsPostBack)
            {
                // Disables the button early for users without edit rights; DisplayAdminUserList
                // below sets Enabled again from the same check and from whether any user is
                // available.
                if (!AdminContext.IsAuthorized(AdminSubsystem.CommunicationCampaigns, AdminOperation.Edit))
                {
                    btnAddOwner.Enabled = false;
                }

                // Order matters: DisplaySites sets the selected site, DisplayCampaignOwners fills
                // _campaignOwners, and DisplayAdminUserList needs both.
                DisplaySites();
                DisplayCampaignOwners();
                DisplayAdminUserList();
            }
        }

        private void DisplaySites()
        {
            var sites = _siteService.GetSiteList();
            foreach (var site in sites)
            {
                ddlSites.Items.Add(new ListItem(site.Name, site.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // Preselects the site the admin is working in, so the user list starts with that
            // site's users.
            ddlSites.SelectedValue = AdminContext.Current.Site.Id.ToString(CultureInfo.InvariantCulture);
        }

        private void DisplayCampaignOwners()
        {
            // With no campaign id the grid stays empty and _campaignOwners is not assigned.
            if (_campaignId > 0)
            {
                _campaignOwners = _bulkEmailService.GetCampaignUsers(_campaignId);
                gvOwner.DataSource = _campaignOwners;
                gvOwner.DataBind();
            }
        }

        protected void gvOwner_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var entity = e.Row.DataItem as CampaignUser;
            if (entity != null)
            {
                // Each row looks up the platform user and then its membership account; the name
                // stays blank when there is no membership account.
                User user = _userService.GetUser(entity.UserId);
                MembershipUser aspNetUser = Membership.GetUser(user.AspnetUserId);

                var ltlName = e.Row.FindControl("ltlName") as Literal;
                if (ltlName != null)
                {
                    if (aspNetUser != null)
                    {
                        ltlName.Text = aspNetUser.UserName;
                    }
                }

                var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.CommunicationCampaigns, AdminOperation.Delete))
                    {
                        // The user name is JavaScript-encoded so that quotes in it cannot break
                        // the confirm script.
                        string deleteConfirm = "return confirm('Are you sure to delete {0}?');";

                        lbtnDelete.Attributes.Add("onclick", string.Format(CultureInfo.InvariantCulture, deleteConfirm, HttpUtility.JavaScriptStringEncode(aspNetUser != null ? aspNetUser.UserName : string.Empty)));
                        // Packs the owner record id and display name as 'id+name', for example 42
                        // and 'jdoe' give '42+jdoe', which gvOwner_RowCommand splits apart.
                        lbtnDelete.CommandArgument = entity.Id.ToString(CultureInfo.InvariantCulture) + "+" + ltlName.Text;
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                    }
                }
            }
        }

        protected void gvOwner_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteOwner")
            {
                // ids[0] is the CampaignUser record id and ids[1] is the name, used only in the
                // message; a name that contains '+' shows only the part before that character.
                string[] ids = Convert.ToString(e.CommandArgument, CultureInfo.InvariantCulture).Split('+');
                _bulkEmailService.DeleteCampaignUser(Convert.ToInt32(ids[0], CultureInfo.InvariantCulture));

                NotifyHelper.SetMessage("Media owner '" + Convert.ToString(ids[1], CultureInfo.InvariantCulture) + "' removed from campaign.", "ok");

                // Owners are reloaded first so the refreshed user list offers the removed user
                // again.
                DisplayCampaignOwners();
                DisplayAdminUserList();
            }
        }

        private void DisplayAdminUserList()
        {
            // Relies on ddlSites already holding a selected site id.
            int siteId = int.Parse(ddlSites.SelectedValue, CultureInfo.InvariantCulture);

            UserService userService = ServiceFactory.CreateService<UserService>();
            var users = userService.GetUsersAssignedToSite(siteId);
            // Maps user id to membership user name; users without a membership account are left
            // out.
            Dictionary<int, string> allUsers = new Dictionary<int, string>();
            ddlUsers.Items.Clear();
            bool userAvailable = false;

            foreach (var user in users)
            {
                MembershipUser aspNetUser = Membership.GetUser(user.AspnetUserId);
                if (aspNetUser != null)
                {
                    allUsers.Add(user.Id, aspNetUser.UserName);
                }
            }

            // Sorted by user name so the drop-down is filled alphabetically.
            allUsers = allUsers.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            foreach (var user in allUsers)
            {
                // Leaves out users who already own the campaign, so an existing owner is never
                // offered again.
                if (_campaignOwners.Where(c => c.UserId == user.Key).Count() == 0)
                {
                    ddlUsers.Items.Add(new ListItem(user.Value, user.Key.ToString(CultureInfo.InvariantCulture)));
                    userAvailable = true;
                }
            }

            // With nothing to add the button is off whatever the rights; otherwise it follows the
            // edit permission.
            if (!userAvailable)
            {
                btnAddOwner.Enabled = false;
            }
            else
            {
                btnAddOwner.Enabled = AdminContext.IsAuthorized(AdminSubsystem.CommunicationCampaigns, AdminOperation.Edit);
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        protected void btnAddOwner_Click(object sender, EventArgs e)
        {
            CampaignUser campaignUser = new CampaignUser();
            campaignUser.CampaignId = _campaignId;
            // The button is enabled only when ddlUsers has items, so a selected value is expected
            // here.
            campaignUser.UserId = int.Parse(ddlUsers.SelectedValue, CultureInfo.InvariantCulture);
            campaignUser.Enabled = true;

            _bulkEmailService.SaveCampaignUser(campaignUser);

            // A ListItem converts to its Text, so the message shows the user name.
            NotifyHelper.SetMessage("Media owner '" + ddlUsers.SelectedItem + "' added to campaign.", "ok");

            DisplayCampaignOwners();
            DisplayAdminUserList();
        }

        protected void ddlSites_SelectedIndexChange(object sender, EventArgs e)
        {
            // _campaignOwners is not kept between requests, so it is reloaded here before the new
            // site's users are filtered.
            _campaignOwners = _bulkEmailService.GetCampaignUsers(_campaignId);
            DisplayAdminUserList();
        }

        #region DialogBase overrides

        public override DialogButtons Buttons
        {
            get
            {
                // === If new campaign hide Ok button
                if (_newCampaign)
                {
                    return DialogButtons.SaveAndContinue;
                }
                else
                {
                    return DialogButtons.Ok;
                }
            }
        }

        public override void OnOk()
        {
            // The Ok event is raised only when at least one owner is assigned; otherwise Validate
            // reports its message.
            if (Validate())
            {
                OnDialogEvent(this, DialogEventResult.Ok, string.Empty, true);
            }
        }

        public override string Title
        {
            get
            {
                // Loads the campaign on each read and falls back to the plain title when no
                // campaign matches the id.
                var campaign = _bulkEmailService.GetCampaign(_campaignId);
                if (campaign != null)
                {
                    return "Media Owners - " + campaign.Name;
                }

                return "Media Owners";
            }
        }

        public override string SaveAndContinueButtonCaption
        {
            get
            {
                // === If new Campaign button Caption is 'Save and Add Content Types'
                if (_newCampaign)
                {
                    return "Save and Add Content Types";
                }
                else
                {
                    return base.SaveAndContinueButtonCaption;
                }
            }
        }

        public override bool Validate()
        {
            bool result = true;
            StringBuilder message = new StringBuilder();

            // Reads the owners from the service rather than from _campaignOwners, so the check
            // sees the saved state.
            var campaignUsers = _bulkEmailService.GetCampaignUsers(_campaignId);
            if (campaignUsers.Count == 0)
            {
                message.Append("Please assign owners for campaign.");
                result = false;
            }

            if (!result)
            {
                base.OnDialogEvent(this, DialogEventResult.Validate, message.ToString());
            }

            return result;
        }

        public override void OnSaveAndContinue()
        {
            // If no campaign matches the id, no email is sent and the dialog neither redirects nor
            // raises an event.
            var campaign = _bulkEmailService.GetCampaign(_campaignId);
            if (campaign != null)
            {
                // === Send campaign status change email only if previous status is not same as new stauts
                if (campaign.Status != campaign.NotifiedStatus)
                {
                    // === Send campaign status email to media owners
                    _bulkEmailService.SendCampaignStatusChangeEmail(campaign, AdminContext.Current.LoggedUser);
                }

                // === Redirect to parent page with redirect url
                string redirectUrl = NavigationFlow.GetCampaignWorkFlowUrl(PopupControl.MediaOwner, Request.QueryString);
                if (!string.IsNullOrEmpty(redirectUrl))
                {
                    // === When close from workflow page, then navigate to redirect page
                    Response.Redirect(redirectUrl);
                }
                else
                {
                    // === When close from from grid page, close the popup and refresh the grid
                    base.OnDialogEvent(this, DialogEventResult.Ok, string.Empty, true);
                }
            }
        }

        public override string DialogContainerCssClass
        {
            get
            {
                // New-campaign mode uses the workflow CSS class; otherwise the base value is kept.
                if (_newCampaign)
                {
                    return "campaignWorkFlow";
                }
                else
                {
                    return base.DialogContainerCssClass;
                }
            }
        }


        #endregion DialogBase Overrides
    }
}
