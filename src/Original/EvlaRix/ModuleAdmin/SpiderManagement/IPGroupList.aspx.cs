/*
 * Shows IP groups with their IP counts in a paged repeater, lets users open add and edit popups,
 * and handles deletes. Every load, postback or not, first checks for an ipAddress query value; if
 * one is present, it registers a startup script that aims the add-IP link at the IP popup for that
 * address and clicks it once. The groups for the pager's current page are then bound. Each bound
 * row gets hidden fields, labels, an edit link and a delete button guarded by a confirm prompt. A
 * DeleteGroup command removes the group, posts a notification and binds again.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;
using System.Text;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class IPGroupList : PageBase
    {
        #region Constants
        private const string IpPageIndex = "ipg";
        #endregion

        #region Private Properties

        /// <summary>
        /// Read from configuration each time it is used.
        /// </summary>
        private static int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// Kept in view state so it survives postbacks; a missing or empty entry gives 1, so pages
        /// are numbered from 1.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;
                if (this.ViewState["PageIndex"] != null && !string.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(this.ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return pageIndex;
            }
            set
            {
                this.ViewState["PageIndex"] = value;
            }
        }
        #endregion

        #region Private Members

        private SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();

        #endregion

        #region Public Properties

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.SpiderManagement; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }
        #endregion

        #region protected Method
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // The add links get URLs only for users allowed to add; otherwise they keep what
                // the markup sets.
                if (VerticalPlatform.Admin.Web.AdminContext.IsAuthorized(AdminSubsystem.SpiderManagement, AdminOperation.Add))
                {
                    lnkAddIpGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddIPAddressGroup);
                    lnkAddNewIP.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.IpAddress);
                }
                pagerIpGroup.RecordsPerPage = PageSize;
                pagerIpGroup.PostBackPager = false;
            }
            // Runs on every request, so a page reached with ipAddress in its query string rebuilds
            // the popup script on each postback.
            ProcessQueryString();
            LoadIpGroups();
        }
        #endregion

        private void ProcessQueryString()
        {
            string ipAddressQueryString = Request.QueryString["ipAddress"];
            if (!string.IsNullOrEmpty(ipAddressQueryString))
            {
                int siteId;
                int.TryParse(Request.QueryString["sid"], out siteId);
                int blockCategory;
                int.TryParse(Request.QueryString["ipbcat"], out blockCategory);
                TriggerIPLinkClickEvent(ipAddressQueryString, siteId, blockCategory);
            }
        }

        #region Private Methods

        private void LoadIpGroups()
        {
            // Takes the page from the pager and stores it in view state before that page is
            // requested.
            PageIndex = pagerIpGroup.CurrentPageNumber;
            // The total comes from fetching every group and counting them, while the rows come
            // from a separate paged call. With 45 groups and a page size of 20, the pager gets 45
            // and page 3 is requested with (20, 3).
            pagerIpGroup.TotalRecords = _spiderService.GetAllIPAddressGroups().Count;
            pagerIpGroup.CreatePager();

            IPAddressGroupCountCollection ipGroupColln = _spiderService.GetIPAddressesGroupCountWithPaging(PageSize, PageIndex);
            rptIpGroupList.DataSource = ipGroupColln;
            rptIpGroupList.DataBind();
        }

        /// <summary>
        /// LoadIpGroups overwrites PageIndex from the pager again itself, so the assignment here
        /// does not change the result.
        /// </summary>
        protected void PageIndexClick()
        {
            PageIndex = pagerIpGroup.CurrentPageNumber;
            LoadIpGroups();
        }

        #endregion

        #region Protected Methods


        protected void rptIpGroupListItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            IPAddressGroupCount ipData = e.Item.DataItem as IPAddressGroupCount;
            // Items whose DataItem is not an IPAddressGroupCount, such as header or footer items,
            // take the else branch.
            if (ipData != null)
            {
                HiddenField hdnIpGroup = e.Item.FindControl("hdnIpGroup") as HiddenField;
                hdnIpGroup.Value = ipData.GroupId.ToString(CultureInfo.InvariantCulture);

                HiddenField IpCount = e.Item.FindControl("hdnIpCount") as HiddenField;
                IpCount.Value = ipData.IPCount.ToString(CultureInfo.InvariantCulture);

                Label lblGroupName = e.Item.FindControl("lblIpGroup") as Label;
                lblGroupName.Text = ipData.GroupName.ToString(CultureInfo.InvariantCulture);

                Label lblIPCount = e.Item.FindControl("lblIpCount") as Label;
                lblIPCount.Text = ipData.IPCount.ToString(CultureInfo.InvariantCulture);
                // Each count label gets a class unique to its group; group 7 gets "ipGroup_7".
                lblIPCount.CssClass = "ipGroup_" + ipData.GroupId.ToString(CultureInfo.InvariantCulture);

                Label lblDesc = e.Item.FindControl("lblDescription") as Label;
                lblDesc.Text = ipData.Description.ToString(CultureInfo.InvariantCulture);

                // A group Id of -1 gets only the labels and hidden fields above: no Id label, edit
                // link or delete button is filled in.
                if (ipData.GroupId != -1)
                {
                    Label lblId = e.Item.FindControl("ipGroupId") as Label;
                    lblId.Text = ipData.GroupId.ToString();

                    HyperLink lnkEdit = e.Item.FindControl("lnkEdit") as HyperLink;
                    if (lnkEdit != null)
                    {
                        var parameters = new Dictionary<string, string>();
                        // Group 0 gets an edit link with no ipgrid parameter.
                        if (ipData.GroupId != 0)
                        {
                            parameters.Add("ipgrid", ipData.GroupId.ToString(CultureInfo.InvariantCulture));
                        }

                        lnkEdit.NavigateUrl =
                            Navigation.GetPopupNavigationUrl(PopupControl.AddIPAddressGroup, parameters);

                        lnkEdit.Visible = true;
                    }

                    LinkButton lbtnDelete = e.Item.FindControl("lbtnDelete") as LinkButton;
                    if (lbtnDelete != null)
                    {
                        // Delete rights are checked against the IPAddressManagement subsystem, not
                        // SpiderManagement, which the page itself reports.
                        if (AdminContext.IsAuthorized(AdminSubsystem.IPAddressManagement, AdminOperation.Delete))
                        {
                            string eventConfirmDelete = "return confirm('Are you sure to remove {0}?');";
                            // The name is JavaScript-string-encoded before it goes into the
                            // single-quoted confirm text, so a quote in a group name cannot end
                            // the string.
                            string confirmDelete =
                                string.Format(CultureInfo.InvariantCulture, eventConfirmDelete, HttpUtility.JavaScriptStringEncode(ipData.GroupName));
                            lbtnDelete.Attributes.Add("onclick", confirmDelete);
                            // The group Id travels as the command argument and is read back in
                            // rptIpGroupListItemCommand.
                            lbtnDelete.CommandArgument = ipData.GroupId.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            lbtnDelete.Enabled = false;
                            // Users without delete rights still see the button, but it is disabled
                            // and gets an extra "disabled" class.
                            lbtnDelete.CssClass += " disabled";
                        }

                        lbtnDelete.Visible = true;
                    }
                }
            }
            else
            {
                Label lblGroupName = e.Item.FindControl("lblIpGroup") as Label;
                if (lblGroupName != null)
                {
                    lblGroupName.Text = "Ungrouped";
                }

                Label lblIPCount = e.Item.FindControl("lblIpCount") as Label;
                if (lblIPCount != null)
                {
                    lblIPCount.Text = ipData.IPCount.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Only "DeleteGroup" acts; every command, matched or not, ends by binding the list again.
        /// </summary>
        protected void rptIpGroupListItemCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteGroup")
            {
                var grpObj = _spiderService.GetRequestIPGroup(Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                // A group that no longer exists when the command arrives is skipped with no
                // message.
                if (grpObj != null)
                {
                    var message = string.Empty;
                    var status = string.Empty;
                    try
                    {
                        _spiderService.DeleteRequestIPGroupById(grpObj.Id);
                        message = "IP Group '" + grpObj.Name + "' deleted.";
                        status = "ok";
                    }
                    catch (ConstraintException)
                    {
                        // Only ConstraintException is turned into an error notification; other
                        // exceptions propagate and skip the reload.
                        message = "IP Group'" + grpObj.Name + "' Delete failed.";
                        status = "error";
                    }
                    NotifyHelper.SetMessage(message, status);
                }
            }
            // Binding again after a delete updates both the rows and the pager total.
            LoadIpGroups();
        }

        /// <summary>
        /// Registers a script that runs when the document is ready. It points the add-IP link at
        /// the IP popup for the given address, block category and site, then clicks it if the
        /// hdnHoneypotIP field reads "false".
        /// </summary>
        private void TriggerIPLinkClickEvent(string ipAddress, int siteId, int blockCategory)
        {
            string myScriptKey = "ButtonClickScript";
            Type myType = GetType();
            ClientScriptManager cs = Page.ClientScript;

            // The fixed key and page type allow only one registration of this script per request.
            if (!cs.IsStartupScriptRegistered(myType, myScriptKey))
            {
                var sb = new StringBuilder();
                var popupUrl = Navigation.GetPopupNavigationUrl(PopupControl.IpAddress);
                // The leading "~" becomes "../.." to make a relative path, and the address is
                // URI-escaped before it is appended.
                var blockScreenUrl = popupUrl.Replace("~", "../..") + "&" + "ipAddress" + "=" + Uri.EscapeDataString(ipAddress);
                // Values of zero, including those from a failed TryParse, leave that parameter
                // off; category 2 and site 5 append "&ipbcat=2&sid=5".
                if (blockCategory > 0)
                {
                    blockScreenUrl += "&" + "ipbcat" + "=" + blockCategory;
                }
                if (siteId > 0)
                {
                    blockScreenUrl += "&" + "sid" + "=" + siteId;
                }

                sb.Append("$(document).ready(function() {");
                sb.Append(string.Format(CultureInfo.InvariantCulture, "$('#{0}').attr('href','{1}');", lnkAddNewIP.ClientID, blockScreenUrl));
                sb.Append(string.Format(CultureInfo.InvariantCulture, "if($('#{0}').val() == 'false')", hdnHoneypotIP.ClientID));
                sb.Append("{");
                sb.Append(string.Format(CultureInfo.InvariantCulture, "$('#{0}').trigger('click');", lnkAddNewIP.ClientID));
                // Setting the field to "true" after the click means that later postbacks, which
                // post this value back and rerun the script, do not click the link again.
                sb.Append(string.Format(CultureInfo.InvariantCulture, "$('#{0}').val('true');", hdnHoneypotIP.ClientID));
                sb.Append("}");
                sb.Append("});");

                cs.RegisterStartupScript(myType, myScriptKey, sb.ToString(), true);
            }
        }

        #endregion
    }
}
