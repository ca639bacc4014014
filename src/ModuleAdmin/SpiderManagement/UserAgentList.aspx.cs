/*
 * Shows the user agents from the spider management service in a grid, with an add link, a per-row
 * edit link and a per-row delete button that appear or work only when the admin context allows
 * them. OnLoad sets the add link on the first request and binds the grid on every request.
 * RowDataBound fills each row from its bound UserAgent. RowCommand deletes the chosen agent, posts
 * an "ok" or "error" message through NotifyHelper and then binds the grid again so the deleted row
 * is gone.
 */
namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Web;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    public class UserAgentList : PageBase
    {
        /// <summary>
        /// The field initializer creates one service instance for each page instance, so each
        /// request gets its own.
        /// </summary>
        private SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();

        protected HyperLink lnkAddUserAgent;
        protected GridView gvUserAgentList;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ManageUserAgent; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Show; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // Without Add permission the add link gets no URL from this code.
                if (AdminContext.IsAuthorized(AdminSubsystem.ManageUserAgent, AdminOperation.Add))
                {
                    lnkAddUserAgent.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddUserAgent, null);
                }
            }

            // This runs on postbacks too, so the grid is always rebuilt from the service rather
            // than from view state.
            LoadUserAgents();
        }

        private void LoadUserAgents()
        {
            var useragents = _spiderService.GetAllUserAgents();
            gvUserAgentList.DataSource = useragents;
            gvUserAgentList.DataBind();
        }

        protected void gvUserAgentList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no UserAgent as their DataItem, so the cast gives null
            // and those rows are skipped.
            var useragent = e.Row.DataItem as UserAgent;

            if (useragent != null)
            {
                var ltlUserAgentName = e.Row.FindControl("ltlUserAgentName") as Literal;
                if (ltlUserAgentName != null)
                {
                    // Literal writes its text as it is, so the name and description are
                    // HTML-encoded before they are shown.
                    ltlUserAgentName.Text = HttpUtility.HtmlEncode(useragent.Name);
                }

                var ltlDescription = e.Row.FindControl("ltlDescription") as Literal;
                if (ltlDescription != null)
                {
                    ltlDescription.Text = HttpUtility.HtmlEncode(useragent.Description);
                }

                var ltlFullNameMatch = e.Row.FindControl("ltlFullNameMatch") as Literal;
                if (ltlFullNameMatch != null)
                {
                    ltlFullNameMatch.Text = useragent.FullNameMatch.ToString();
                }

                var lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    var parameters = new Dictionary<string, string>();
                    // When the Id is 0 the dictionary stays empty, so the edit URL carries no
                    // usagid.
                    if (useragent.Id != 0)
                    {
                        parameters.Add("usagid", useragent.Id.ToString(CultureInfo.InvariantCulture));
                    }

                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddUserAgent, parameters);
                }

                var deleteButton = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (deleteButton != null)
                {
                    // Delete rights are checked against ManageSpider, while the page itself is
                    // registered under ManageUserAgent.
                    if (AdminContext.IsAuthorized(AdminSubsystem.ManageSpider, AdminOperation.Delete))
                    {
                        var js = "return confirm('Are you sure to remove {0}?');";
                        // The name is JavaScript-encoded so that a quote inside it cannot end the
                        // single-quoted string. When confirm returns false, the postback is
                        // cancelled.
                        var confirmJs = string.Format(CultureInfo.InvariantCulture, js, HttpUtility.JavaScriptStringEncode(useragent.Name));
                        deleteButton.Attributes.Add("onclick", confirmJs);
                        deleteButton.CommandArgument = useragent.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // The existing CSS class is kept and " disabled" is appended to it.
                        deleteButton.Enabled = false;
                        deleteButton.CssClass += " disabled";
                    }
                }
            }
        }

        protected void gvUserAgentList_RowCommand(object sender, CommandEventArgs e)
        {
            // The permission is checked again here because a posted command can reach the server
            // whatever state the button was rendered in.
            if (e.CommandName == "DeleteUserAgent" && AdminContext.IsAuthorized(AdminSubsystem.ManageSpider, AdminOperation.Delete))
            {
                // Convert.ToInt32 throws if the argument is not numeric. If no agent is found,
                // nothing is deleted and no message is set.
                var useragent = _spiderService.GetUserAgent(Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));

                if (useragent != null)
                {
                    var message = string.Empty;
                    var status = "ok";
                    try
                    {
                        _spiderService.DeleteUserAgentById(useragent.Id);
                        message = "User Agent '" + useragent.Name + "' deleted.";
                    }
                    catch (DataException)
                    {
                        message = "User Agent '" + useragent.Name + "' Delete failed.";
                        status = "error";
                    }
                    NotifyHelper.SetMessage(message, status);
                }
            }
            // The grid is rebound after every command, whether or not a delete happened.
            LoadUserAgents();
        }
    }
}
