/*
 * Admin list page for application messages: it binds every message to a grid, shows each one's
 * site, types, text and Show flag, and links to the add/edit dialog. Row buttons, enabled by the
 * current admin's permissions, either delete a message together with its per-user rows or resend
 * it by rebuilding those rows for its audience. The page declares the ApplicationMessages
 * subsystem with the Read operation to its base class. ShowHideMessageFromUsers repeats the
 * per-user sync that the edit dialog runs after saving.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.Platform
{
    public class ApplicationMessages : PageBase
    {
        #region Fields
        private ApplicationService _applicationService = (ApplicationService)ServiceFactory.CreateService<ApplicationService>();
        private SiteService _siteService = (SiteService)ServiceFactory.CreateService<SiteService>();
        private UserService _userService = (UserService)ServiceFactory.CreateService<UserService>();
        #endregion

        #region Controls
        protected HyperLink lnkAddMessage;
        protected GridView gvMessageList;
        #endregion

        #region Properties
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.ApplicationMessages;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Read;
            }
        }
        #endregion

        #region Event Handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The add link is set up once; its settings persist across postbacks through view
            // state.
            if (!IsPostBack)
            {
                InitializeAddMessageLink();
            }

            // The grid is rebound on every request, postbacks included, so it reflects the latest
            // stored messages.
            LoadMessages();
        }

        /// <summary>
        /// Fills one grid row from its ApplicationMessage; header and footer rows have no such data
        /// item and are skipped by the null check. Each control lookup is null-checked, so a
        /// template lacking a control just leaves that field out.
        /// </summary>
        protected void gvMessageList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ApplicationMessage message = e.Row.DataItem as ApplicationMessage;

            if (message != null)
            {
                Label lblWFId = e.Row.FindControl("lblMessageId") as Label;
                if (lblWFId != null)
                {
                    lblWFId.Text = (message.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

                Label lblSite = e.Row.FindControl("lblSite") as Label;
                if (lblSite != null)
                {
                    if (message.SiteId.HasValue)
                    {
                        // A site lookup runs for each row that has a site; a null SiteId shows
                        // "All", matching the dialog's default entry.
                        VerticalPlatform.Core.Data.Entities.Site site = (VerticalPlatform.Core.Data.Entities.Site)_siteService.GetSite(message.SiteId.Value);
                        lblSite.Text = site.Name;
                    }
                    else
                    {
                        lblSite.Text = "All";
                    }
                }

                Label lblApplicationType = e.Row.FindControl("lblApplicationType") as Label;
                if (lblApplicationType != null)
                {
                    lblApplicationType.Text = EnumHelper.GetApplicationTypeName(message.ApplicationType);
                }

                Label lblMessageType = e.Row.FindControl("lblMessageType") as Label;
                if (lblMessageType != null)
                {
                    lblMessageType.Text = EnumHelper.GetMessageTypeName(message.MessageType);
                }

                Label lblMessage = e.Row.FindControl("lblMessage") as Label;
                if (lblMessage != null)
                {
                    lblMessage.Text = message.MessageText;
                }

                CheckBox chkShow = e.Row.FindControl("chkShow") as CheckBox;
                if (chkShow != null)
                {
                    chkShow.Checked = message.Show;
                }

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    // With Update permission the link opens the dialog with "amid" set to the
                    // message id, which puts it in edit mode; otherwise the link is disabled and
                    // its class replaced.
                    if (AdminContext.IsAuthorized(AdminSubsystem.ApplicationMessages, AdminOperation.Update))
                    {
                        Dictionary<string, string> keysParams = new Dictionary<string, string>();
                        keysParams.Add("amid", message.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddApplicationMessage, keysParams);
                    }
                    else
                    {
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass = "disabled";
                    }
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.ApplicationMessages, AdminOperation.Delete))
                    {
                        // The confirm returning false cancels the postback; CommandArgument
                        // carries the id that gvMessageList_RowCommand parses.
                        string deleteConfirmation = "return confirm('Are you sure you want to delete this message?');";
                        lbtnDelete.Attributes.Add("onclick", deleteConfirmation);
                        lbtnDelete.CommandArgument = message.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                        // += keeps the button's existing classes, unlike the edit link, whose
                        // class is replaced.
                        lbtnDelete.CssClass += " disabled";
                    }
                }

                LinkButton lbtnResendMessage = e.Row.FindControl("lbtnResendMessage") as LinkButton;
                if (lbtnResendMessage != null)
                {
                    // Resend is gated on the Delete permission, the same check
                    // gvMessageList_RowCommand applies to the ResendMessage command.
                    if (AdminContext.IsAuthorized(AdminSubsystem.ApplicationMessages, AdminOperation.Delete))
                    {
                        string resendMessageConfirmation = "return confirm('Are you sure you want to resend this message?');";
                        lbtnResendMessage.Attributes.Add("onclick", resendMessageConfirmation);
                        lbtnResendMessage.CommandArgument = message.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnResendMessage.Enabled = false;
                        lbtnResendMessage.CssClass += " disabled";
                    }
                }
            }
        }
        #endregion

        #region Helper Methods
        private void InitializeAddMessageLink()
        {
            // Without Add permission the link is hidden; with it, the dialog URL carries no
            // "amid", so the dialog opens in add mode.
            if (AdminContext.IsAuthorized(AdminSubsystem.ApplicationMessages, AdminOperation.Add))
            {
                lnkAddMessage.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddApplicationMessage, null);
            }
            else
            {
                lnkAddMessage.Visible = false;
            }
        }

        private void LoadMessages()
        {
            ApplicationMessageCollection wordFilters = _applicationService.GetAllApplicationMessages();
            gvMessageList.DataSource = wordFilters;
            gvMessageList.DataBind();
        }

        /// <summary>
        /// Handles both row commands; the id is parsed from the argument and the message
        /// re-fetched, so a non-numeric argument or a missing message does nothing. Permission is
        /// checked again here, not only when the buttons were rendered.
        /// </summary>
        protected void gvMessageList_RowCommand(object sender, CommandEventArgs e)
        {
            string commandArgument = e.CommandArgument.ToString();
            int messageId;
            if (int.TryParse(commandArgument, out messageId))
            {
                ApplicationMessage message = _applicationService.GetApplicationMessage(messageId);
                if (message != null)
                {
                    if (e.CommandName == "DeleteMessage" && AdminContext.IsAuthorized(AdminSubsystem.ApplicationMessages, AdminOperation.Delete))
                    {
                        // Per-user rows are removed before the message itself.
                        _applicationService.DeleteUserApplicationMessagesForMessage(message.Id);
                        _applicationService.DeleteApplicationMessage(message.Id);
                        NotifyHelper.SetMessage("Message deleted successfully.", "ok");
                        // Rebinds so the deleted row disappears from this response.
                        LoadMessages();
                    }

                    if (e.CommandName == "ResendMessage" && AdminContext.IsAuthorized(AdminSubsystem.ApplicationMessages, AdminOperation.Delete))
                    {
                        // Resend needs both dates, and the end must be after today. Example: a
                        // message whose end date is today gives Compare 0 and is reported as
                        // expired.
                        if (message.EndDate != null &&
                            message.StartDate != null)
                        {
                            int test2 = DateTime.Compare(DateTime.Today, (DateTime)message.EndDate);

                            if (test2 < 0)
                            {
                                // Passing true makes the sync delete every per-user row for the
                                // message, then recreate rows for its current audience with Show
                                // copied from the message.
                                ShowHideMessageFromUsers(message, true);
                                NotifyHelper.SetMessage("Message saved successfully.", "ok");
                                // Reloads the same URL as a new request.
                                Response.Redirect(Request.RawUrl);
                            }
                            else
                            {
                                NotifyHelper.SetMessage("End Date has expired.", "error");
                            }
                        }
                        else
                        {
                            NotifyHelper.SetMessage("The Start Date and the End Date is empty.", "error");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same sync as the dialog's: optionally clears all per-user rows for the message, then
        /// creates or updates one row per user of its site, or of every user when SiteId is null,
        /// setting Show from the message.
        /// </summary>
        private void ShowHideMessageFromUsers(ApplicationMessage message, bool siteIdChanged)
        {
            UserCollection users = new UserCollection();

            if (siteIdChanged)
            {
                _applicationService.DeleteUserApplicationMessagesForMessage(message.Id);
            }

            if (message.SiteId.HasValue)
            {
                users = _userService.GetUsersAssignedToSite(((int)message.SiteId.Value));
            }
            else
            {
                users = _userService.GetAllUsers();
            }

            foreach (VerticalPlatform.Core.Data.Entities.User user in users)
            {
                UserApplicationMessage userApplicationMessage = _applicationService.GetUserApplicationMessage(user.Id, message.Id);
                if (userApplicationMessage == null)
                {
                    userApplicationMessage = new UserApplicationMessage();
                    userApplicationMessage.UserId = user.Id;
                    userApplicationMessage.MessageId = message.Id;
                    userApplicationMessage.Enabled = true;
                }

                userApplicationMessage.Show = message.Show;
                _applicationService.SaveUserApplicationMessage(userApplicationMessage);
            }
        }
        #endregion
    }
}
