/*
 * Builds the shared admin page shell around each content page. On load, when AdminContext has a
 * selected site, it fills the site link, binds the menu and renders the user's admin messages;
 * otherwise it shows a placeholder and hides the menu. On pre-render it writes the script tags,
 * registers one startup script that sets VP client variables, and emits any pending notification.
 * LoadApplicationMessages and GenerateMessage share one StringBuilder: the caller opens each
 * message div and GenerateMessage writes the body and closes it.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.Helpers;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix
{
    public partial class MasterPage : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Created once per master page instance and used only by LoadApplicationMessages.
        /// </summary>
        private ApplicationService _applicationService = ServiceFactory.CreateService<ApplicationService>();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Messages are loaded only in this branch, so pages without a selected site never show
            // the message area.
            if (AdminContext.Current.Site != null)
            {
                siteLink.Text = AdminContext.Current.Site.Name;

                // Look up the primary HTTP alias for the site
                SiteService siteService = ServiceFactory.CreateService<SiteService>();
                HttpAlias primaryAlias = siteService.GetPrimaryHttpAlias(AdminContext.Current.Site.Id);
                if (primaryAlias != null)
                {
                    if (AdminContext.Current.Site.IsHttps)
                    {
                        siteLink.NavigateUrl = "https://" + primaryAlias.HttpAliasName;
                    }
                    else
                    {
                        siteLink.NavigateUrl = "http://" + primaryAlias.HttpAliasName;
                    }
                }

                mnuMain.Visible = true;
                // DataBind raises mnuMain_MenuItemDataBound for each item, which prunes empty
                // top-level entries and applies link targets.
                mnuMain.DataBind();
                LoadApplicationMessages();

            }
            else
            {
                // HtmlEncode turns the angle brackets into entities so the placeholder renders as
                // visible text instead of being read as a tag.
                siteLink.Text = Server.HtmlEncode("<New Site>");
                mnuMain.Visible = false;
            }
        }

        protected void LoginStatus1_LoggingOut(object sender, LoginCancelEventArgs e)
        {
            // Runs before sign-out completes so this user's session values are gone before
            // LoggedOut redirects.
            Session.Clear();
        }

        protected void LoginStatus1_LoggedOut(object sender, EventArgs e)
        {
            Response.Redirect(FormsAuthentication.LoginUrl);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Pre-render is the last stage where changing the literal's Text still affects the
            // output.
            AddJavaScripts();

            int siteId = 0;
            if (AdminContext.Current.Site != null) siteId = AdminContext.Current.Site.Id;

            // Skips building the variables when a startup script with this key is already reported
            // as registered.
            if (!this.Page.ClientScript.IsStartupScriptRegistered("VP.SetClientVariables"))
            {
                string redirectUrl = string.Empty;
                if (!string.IsNullOrEmpty(this.Request.QueryString["redirectUrl"]))
                {
                    // JavaScriptStringEncode escapes quotes and backslashes so the query value
                    // stays inside the single-quoted literal below.
                    redirectUrl = HttpUtility.JavaScriptStringEncode(this.Request.QueryString["redirectUrl"]);
                }

                // With a site, the client gets service URLs, site id and error page; without one
                // it gets only the root, the redirect URL and an optional password-expiry flag.
                if (siteId > 0)
                {
                    StringBuilder clientVariables = new StringBuilder();
                    clientVariables.Append("VP.AjaxWebServiceUrl = '" + this.ResolveUrl("~/Services/AjaxService.asmx") + "';");
                    clientVariables.Append("VP.ArticleEditorWebServiceUrl = '" + this.ResolveUrl("~/Services/ArticleEditorService.asmx") + "';");
                    clientVariables.Append("VP.SiteId = " + siteId.ToString() + ";");
                    clientVariables.Append("VP.ErrorPage = '" + this.ResolveUrl("~/Error.aspx") + "';");
                    clientVariables.Append("VP.ApplicationRoot = '" + this.ResolveUrl("~/") + "';");
                    clientVariables.Append("VP.RedirectUrl = '" + redirectUrl + "';");

                    this.Page.ClientScript.RegisterStartupScript(typeof(string), "VP.SetClientVariables", clientVariables.ToString(), true);
                }
                else
                {
                    StringBuilder clientVariables = new StringBuilder();
                    clientVariables.Append("VP.ApplicationRoot = '" + this.ResolveUrl("~/") + "';");
                    clientVariables.Append("VP.RedirectUrl = '" + redirectUrl + "';");

                    // The flag is set only when a change is required and no days remain, e.g.
                    // DaysLeftToChangePassword of 0 or -1 sets it, while 2 does not.
                    if (AdminContext.Current.IsUserPasswordChangeRequired & AdminContext.Current.DaysLeftToChangePassword <= 0)
                    {
                        clientVariables.Append("VP.IsUserPasswordExpired = true;");
                        clientVariables.Append("VP.UserId ='" + AdminContext.Current.LoggedUser.Id.ToString() + "';");
                    }
                    this.Page.ClientScript.RegisterStartupScript(typeof(string), "VP.SetClientVariables", clientVariables.ToString(), true);
                }
            }

            // The stored message is cleared whether or not the script was registered here, so it
            // is not shown again on a later request.
            if (NotifyHelper.HasMessage())
            {
                if (!this.Page.ClientScript.IsStartupScriptRegistered("NotifyMessageScript"))
                {
                    this.Page.ClientScript.RegisterStartupScript(typeof(VerticalPlatform.Core.Data.Entities.Page), "NotifyMessageScript", NotifyHelper.GetMessageScript(), true);
                }
                NotifyHelper.ClearMessage();
            }
        }

        private void AddJavaScripts()
        {
            StringBuilder javascripts = new StringBuilder();
            // Browsers run these tags in the order written, so files later in the list can use
            // what jQuery and earlier files define.
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/Utility.js"));

            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/JQuery/jquery-1.4.2.min.js"));
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/superfish.js"));
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/JQuery/jquery.modal.js"));
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/PopupDialog.js"));
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/MasterPage.js"));
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/Notify.js"));
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/ValidationSummary.js"));
            javascripts.AppendFormat("<script src=\"{0}\" type=\"text/javascript\"></script>\n", this.ResolveUrl("~/Js/ReadMore.js"));

            ltlJavascripts.Text = javascripts.ToString();
        }

        protected void mnuMain_MenuItemDataBound(object sender, MenuEventArgs e)
        {
            // The as cast yields null when the item was not bound from a SiteMapNode.
            SiteMapNode node = e.Item.DataItem as SiteMapNode;

            // A top-level node with zero children and an empty Url gives nothing to click or
            // expand, so it is removed for users who are not super users.
            if (!AdminContext.IsSuperUser) // Super use should be able to see all the menu items
            {
                if (node != null && e.Item.Depth == 0) // only remove parent menu items
                {
                    if (node.ChildNodes.Count == 0 && String.IsNullOrEmpty(node.Url))
                    {
                        mnuMain.Items.Remove(e.Item);
                    }
                }
            }

            // A "target" attribute on the site-map node decides which window the menu link opens
            // in.
            if (node["target"] != null)
            {
                e.Item.Target = node["target"];
            }
        }

        private void LoadApplicationMessages()
        {
            // Needs LoggedUser to be set; OnLoad calls this only when a site is selected.
            int userId = AdminContext.Current.LoggedUser.Id;
            ApplicationMessageCollection messages = _applicationService.GetApplicationMessagesForUser(userId);

            // The expiry notice is built in memory and appended after the messages from the
            // service, so it is listed last.
            if (AdminContext.Current.IsUserPasswordChangeRequired)
            {
                ApplicationMessage msg = new ApplicationMessage
                {
                    ApplicationType = ApplicationType.ADMINWEB,
                    MessageText = string.Format("Your password expires in {0} day(s). ", AdminContext.Current.DaysLeftToChangePassword),
                    MessageType = MessageType.CHANGEPASSWORD,
                };
                messages.Add(msg);
            }

            // Only ADMINWEB messages are shown; anything else the service returns is ignored.
            var adminMessages = messages.Where(x => x.ApplicationType.Equals(ApplicationType.ADMINWEB)).ToList();
            StringBuilder info = new StringBuilder();
            
            int currentCount = 0;
            // Counts messages past the first three, e.g. 5 gives 2 and "You have 2 more messages.
            // ", 4 gives 1 and the singular text, and 3 or fewer give zero or less and an empty
            // header.
            int extraMessageCount = adminMessages.Count - 3;
            ApplicationMessage item = messages.FirstOrDefault(x => x.ApplicationType.Equals(ApplicationType.ADMINWEB));
            string MessageHeader = string.Empty;

            if (extraMessageCount > 1)
                MessageHeader = @"You have " + extraMessageCount + " more messages. ";
            else if (extraMessageCount == 1)
                MessageHeader = @"You have " + extraMessageCount + " more message. ";
            else
                MessageHeader = @"";

            // Above three messages, the first three are shown and the rest sit in a container that
            // starts with display:none; the messageCount and readless anchors are the hooks for
            // showing and hiding it.
            if (adminMessages.Count > 3)
            {
                // item is the first ADMINWEB message, so with more than three of them this check
                // always passes.
                if (item != null && item.ApplicationType == ApplicationType.ADMINWEB)
                {
                    info.AppendLine("<div id=applicationMessages class=\"alert alert-info\">");
                    info.AppendLine("<div id=firstThreeMessages>");
                    for (int i = 0; i < 3; i++)
                    {
                        if(currentCount != 3)
                        {
                            info.AppendLine("<div id='"+ i + "' class=firstMessages>");
                            GenerateMessage(info, adminMessages[i]);
                            info.AppendLine(@"</br>");
                            currentCount++;
                        }
                    }
                }

                // Closes the firstThreeMessages container opened before the loop.
                info.AppendLine("</div>");
                info.AppendLine("<div id=extraMessages>");
                info.AppendLine("<u>");
                info.AppendLine("<a id=messageCount href=#>" + MessageHeader  + "</a>");
                info.AppendLine("</u>");
                info.AppendLine("<div id=toggleDisplayMessages style=display:none>");
                // Starts at index 3 because indexes 0 to 2 were written in the visible block.
                for (int i = 3; i<adminMessages.Count;i++)
                {
                    info.AppendLine("<div id='" + i + "' class=moreMessages>");
                    GenerateMessage(info, adminMessages[i]);
                    info.AppendLine(@"</br>");
                    currentCount++;
                }
                // This hide link is nested inside toggleDisplayMessages, so it is only visible
                // while the extra messages are.
                info.AppendLine("<div id=toggleHideMessages style=display:none>");
                info.AppendLine("<u>");
                info.AppendLine("<a class='readless' href=#>Read Less</a>");
                info.AppendLine("</u>");
                // Closes, in order, toggleHideMessages, toggleDisplayMessages, extraMessages and
                // applicationMessages.
                info.AppendLine("</div>");
                info.AppendLine("</div>");
                info.AppendLine("</div>");
                info.AppendLine("</div>");

            }
            else
            {
                // Three or fewer messages each get their own alert box, in collection order.
                foreach (ApplicationMessage message in messages)
                {
                    if (message.ApplicationType == ApplicationType.ADMINWEB)
                    {
                        info.AppendLine("<div class=\"alert alert-info\">");
                        GenerateMessage(info, message);
                    }
                }
            }
            // An empty builder means no admin messages, so the whole container is hidden rather
            // than rendered empty.
            if (String.IsNullOrWhiteSpace(info.ToString()))
            {
                divApplicationMessage.Visible = false;
            }
            else
            {
                ltlMessages.Text = info.ToString();
                divApplicationMessage.Visible = true;
            }
        }


        private void GenerateMessage(StringBuilder info, ApplicationMessage message)
        {

            info.AppendLine(message.MessageText);
            // Password messages get a link that opens the change-password dialog for this user
            // instead of a close button.
            if (message.MessageType == MessageType.CHANGEPASSWORD)
            {
                info.AppendLine(string.Format(@"<a class=""aDialog"" href=""/DialogHost.aspx?pconid={0}&uid={1}"">", (int)PopupControl.ChangePassword, AdminContext.Current.LoggedUser.Id));
                info.AppendLine(@"Click here to change your Password</a>");
            }
            else
            {
                //This is the button (x) on the corner to close the message_div 
                info.AppendLine(@"<button type='button' class='close close_message'");
                // The id joins user id and message id with an underscore, e.g. user 12 and message
                // 40 give "12_40".
                info.AppendLine(@"id='" + AdminContext.Current.LoggedUser.Id + "_" + message.Id + @"'>&times;</button>");
            }
            // Closes the div that the caller opened for this message.
            info.AppendLine("</div>");
        }

    }
}
