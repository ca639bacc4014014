/*
 * Lists search options in a paged GridView, with filters by option id and name. If the "sgid"
 * query value parses to a non-zero id, the list covers only that search group; otherwise it covers
 * every group. IsFilterBySearchGroup switches between these modes. It decides the title suffix,
 * whether the add link, Excel export and back link appear, the headings of grid columns 4 and 5,
 * and what their row labels show. OnLoad sets the page size and title, sets the links and headings
 * on the first request, then calls LoadSearchOptions to fetch one range and rebuild the pager. Row
 * binding fills each option's labels and permission-dependent links. The row command deletes only
 * options that no other option has as its parent. The export button streams an Excel file
 * directly, or queues an emailed one when the group has too many options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;
using VerticalPlatform.Messaging;
using EvlaRix.Helpers;
using NotificationIconClassName = VerticalPlatform.Admin.Web.NotificationIconClassName;
using SearchOption = VerticalPlatform.Core.Data.Entities.SearchOption;

namespace EvlaRix.ModuleAdmin.Search
{
    public class SearchOptionList : PageBase
    {
        protected Label lblTitle;
        /// <summary>
        /// Option id filter; LoadSearchOptions turns unparsable text into 0.
        /// </summary>
        protected TextBox searchOptionId;
        protected TextBox txtOptionName;
        protected Button btnApply;
        protected Button btnRestFilter;
        protected HyperLink lnkAddSearchOption;
        protected Button exportToExcel;
        protected GridView gvSearchOptionList;
        protected Pager pagerOption;
        /// <summary>
        /// Shown only in group mode; it points back to the search groups list at the page number
        /// taken from "pi".
        /// </summary>
        protected HyperLink lnkBack;

        /// <summary>
        /// Search category service
        /// </summary>
        private readonly SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        /// <summary>
        /// Implements Subsystem
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.SearchGroups;
            }
        }

        /// <summary>
        /// Implements Operation
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.List;
            }
        }

        /// <summary>
        /// Gets search group id.
        /// </summary>
        /// <value>The search group id.</value>
        public int SearchGroupId
        {
            get
            {
                string searchGroupId = Request.QueryString["sgid"];
                int id;
                // A missing or non-numeric "sgid" gives 0, which IsFilterBySearchGroup treats as
                // no group.
                int.TryParse(searchGroupId, out id);
                return id;
            }
        }

        /// <summary>
        /// True only for a non-zero group id; every mode switch on this page reads it, and each
        /// read parses the query string again.
        /// </summary>
        private bool IsFilterBySearchGroup => this.SearchGroupId != 0;

        /// <summary>
        /// Gets pager index.
        /// </summary>
        /// <value>The pager index.</value>
        public int PagerIndex
        {
            get
            {
                string pageIndex = Request.QueryString["pi"];
                int index = 0;
                // Used only to build the back link; this page does not set its own pager from it.
                int.TryParse(pageIndex, out index);
                return index;
            }
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // Runs on every request, so the page size is in place before LoadSearchOptions
            // computes its range.
            this.IntializePager();

            // The title is rebuilt on postbacks too, which in group mode costs one group lookup
            // per request.
            this.PopulateTitle();

            if (!this.IsPostBack)
            {
                // The add link, column headings and back link are set only on the first request.
                this.InitializeAddOptionLink();
                this.InitializePageUi();
                this.InitializeBackLink();
            }

            // Also runs on postbacks; filter, pager and delete handlers run after OnLoad and
            // reload with their changes.
            this.LoadSearchOptions();
        }

        private void IntializePager()
        {
            this.pagerOption.RecordsPerPage = Configuration.GetDefaultPageSize();
        }

        private void PopulateTitle()
        {
            string title = "Search Option List";

            if (this.IsFilterBySearchGroup)
            {
                SearchGroup searchGroup = this._searchCategoryService.GetSearchGroup(this.SearchGroupId);

                // An id that resolves to no group leaves the plain title, while the page stays in
                // group mode.
                if (searchGroup != null)
                {
                    title += " - " + searchGroup.Name;
                }
            }

            // The label gets the HTML-encoded title; Page.Title gets the same text unencoded.
            this.lblTitle.Text = HttpUtility.HtmlEncode(title);
            this.Title = title;
        }

        private void InitializeAddOptionLink()
        {
            // Adding needs both Add permission and group mode, because the popup receives that
            // group's id under "sgid"; otherwise the link is hidden.
            if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Add) && this.IsFilterBySearchGroup)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("sgid", this.SearchGroupId.ToString(CultureInfo.InvariantCulture));
                this.lnkAddSearchOption.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSearchOption, parameters);
            }
            else
            {
                this.lnkAddSearchOption.Visible = false;
            }
        }

        private void InitializePageUi()
        {
            // Export and the back link are shown only in group mode.
            this.exportToExcel.Visible = this.IsFilterBySearchGroup;
            this.lnkBack.Visible = this.IsFilterBySearchGroup;

            if (this.IsFilterBySearchGroup)
            {
                // Columns 4 and 5 are found by position, so their order in the grid markup must
                // match. In group mode they head the parent group and parent options; otherwise
                // they head the option's own group id and name. This matches what RowDataBound
                // writes into lblParentGroup and lblParentOptions.
                this.gvSearchOptionList.Columns[4].HeaderText = "Parent Group";
                this.gvSearchOptionList.Columns[5].HeaderText = "Parent Options";
            }
            else
            {
                this.gvSearchOptionList.Columns[4].HeaderText = "Search Group Id";
                this.gvSearchOptionList.Columns[5].HeaderText = "Search Group Name";
            }
        }

        /// <summary>
        /// Pagers the index click.
        /// </summary>
        protected void pagerOption_PageIndexClick()
        {
            // The pager has already moved to the clicked page; reloading fetches that range.
            this.LoadSearchOptions();
        }

        /// <summary>
        /// The rest filter button on click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args.</param>
        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            // With both boxes cleared, the next load filters by group only.
            this.txtOptionName.Text = string.Empty;
            this.searchOptionId.Text = string.Empty;
            this.pagerOption.ResetCurrentPage();
            this.LoadSearchOptions();
        }

        /// <summary>
        /// The apply filter button on click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args.</param>
        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            // A new filter can change how many options match, so paging starts again from the
            // first page.
            this.pagerOption.ResetCurrentPage();
            this.LoadSearchOptions();
        }

        /// <summary>
        /// Initializes back link.
        /// </summary>
        private void InitializeBackLink()
        {
            // Passes the "pi" page number on to Navigation.GetSearchGroupsPageUrl.
            this.lnkBack.NavigateUrl = Navigation.GetSearchGroupsPageUrl(this.PagerIndex);
        }

        /// <summary>
        /// Loads the search options.
        /// </summary>
        private void LoadSearchOptions()
        {
            int pageSize = Configuration.GetDefaultPageSize();
            // The range is 1-based and inclusive: page 2 with a page size of 25 gives 26 to 50.
            int startIndex = (this.pagerOption.CurrentPageNumber - 1) * pageSize + 1;
            int endIndex = startIndex + pageSize - 1;
            string optionName = this.txtOptionName.Text.Trim();
            string searchOptionIdText = this.searchOptionId.Text.Trim();
            int searchOptionId = 0;
            // Blank or non-numeric id text leaves 0, and in all-groups mode SearchGroupId is also
            // 0 when both go to the service.
            int.TryParse(searchOptionIdText, out searchOptionId);

            SearchOptionCollection searchOptions = this._searchCategoryService.GetSearchOptionsBySearchGroupIdSearchOptionNameOptionIdWithPaging(this.SearchGroupId, optionName, searchOptionId, startIndex, endIndex);
            this.gvSearchOptionList.DataSource = searchOptions;
            this.gvSearchOptionList.DataBind();

            // With no total from the service, the pager is not rebuilt and keeps its previous
            // totals.
            if (searchOptions.TotalCount != null)
            {
                this.pagerOption.TotalRecords = searchOptions.TotalCount.Value;
                this.pagerOption.CreatePager();
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvSearchOptionList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvSearchOptionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no SearchOption data item, so they skip all of this.
            SearchOption option = e.Row.DataItem as SearchOption;

            if (option != null)
            {
                // Each row fetches its option's group. In group mode it may also fetch the parent
                // group and every parent option, so one page makes several service calls per row.
                SearchGroup group = this._searchCategoryService.GetSearchGroup(option.SearchGroupId);

                Label lblId = e.Row.FindControl("lblId") as Label;
                if (lblId != null)
                {
                    lblId.Text = option.Id.ToString(CultureInfo.CurrentCulture);
                }

                Label lblName = e.Row.FindControl("lblName") as Label;
                if (lblName != null)
                {
                    // Names over 100 characters are cut to the first 100 plus "..." before
                    // encoding, so the cut never splits an HTML entity; a 150-character name shows
                    // as 103 characters.
                    if (option.Name.Length > 100)
                    {
                        lblName.Text = HttpUtility.HtmlEncode(option.Name.Substring(0, 100) + "...");
                    }
                    else
                    {
                        lblName.Text = HttpUtility.HtmlEncode(option.Name);
                    }
                }

                Label lblSortOrder = e.Row.FindControl("lblSortOrder") as Label;
                if (lblSortOrder != null)
                {
                    lblSortOrder.Text = option.SortOrder.ToString(CultureInfo.InvariantCulture);
                }

                CheckBox chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                if (chkEnabled != null)
                {
                    chkEnabled.Checked = option.Enabled;
                }

                Label lblParentGroup = e.Row.FindControl("lblParentGroup") as Label;
                if (lblParentGroup != null)
                {
                    // All-groups mode shows the option's own group id, under the "Search Group Id"
                    // heading. Group mode shows the parent group's name, and only when the group
                    // has a parent.
                    if (!this.IsFilterBySearchGroup)
                    {
                        lblParentGroup.Text = group.Id.ToString();
                    }
                    else if (group.ParentSearchGroupId != null)
                    {
                        SearchGroup parentSearchGroup = this._searchCategoryService.GetSearchGroup(group.ParentSearchGroupId.Value);
                        lblParentGroup.Text = HttpUtility.HtmlEncode(parentSearchGroup.Name);
                    }
                }

                Label lblParentOptions = e.Row.FindControl("lblParentOptions") as Label;
                if (lblParentOptions != null)
                {
                    if (!this.IsFilterBySearchGroup)
                    {
                        // All-groups mode puts the option's group name here, under the "Search
                        // Group Name" heading.
                        lblParentOptions.Text = HttpUtility.HtmlEncode(group.Name);
                    }
                    else if (group.ParentSearchGroupId != null)
                    {
                        string parentOptions = string.Empty;

                        // Each link whose child is this option adds its parent option's encoded
                        // name followed by a line break.
                        SearchOptionToSearchOptionCollection childOptions = this._searchCategoryService.GetSearchOptionToSearchOptionsByChildOptionId(option.Id);
                        foreach (var newOption in childOptions)
                        {
                            SearchOption parentOption = this._searchCategoryService.GetSearchOption(newOption.ParentSearchOptionId);
                            parentOptions += HttpUtility.HtmlEncode(parentOption.Name) + "<br/>";
                        }

                        // Drops the final "<br/>", so "A<br/>B<br/>" becomes "A<br/>B"; with no
                        // links the string is empty, LastIndexOf returns -1 and nothing is
                        // removed.
                        if (parentOptions.LastIndexOf("<br/>", System.StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            parentOptions = parentOptions.Remove(parentOptions.LastIndexOf("<br/>", System.StringComparison.OrdinalIgnoreCase));
                        }

                        // Each name was encoded piece by piece, so the whole string is assigned
                        // unencoded to keep the <br/> tags as markup.
                        lblParentOptions.Text = parentOptions;
                    }
                }

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Edit))
                    {
                        var parameters = new Dictionary<string, string>();
                        // The edit popup receives both the group id and the option id, and opens
                        // the same popup as the add link.
                        parameters.Add("sgid", group.Id.ToString(CultureInfo.InvariantCulture));
                        parameters.Add("soid", option.Id.ToString(CultureInfo.InvariantCulture));

                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSearchOption, parameters);
                    }
                    else
                    {
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass = "disabled";
                    }
                }

                HyperLink settingsLink = e.Row.FindControl("settingsLink") as HyperLink;
                if (settingsLink != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Edit))
                    {
                        var parameters = new Dictionary<string, string>();
                        parameters.Add("soid", option.Id.ToString(CultureInfo.InvariantCulture));

                        // The settings popup receives only the option id.
                        settingsLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SearchOptionSettings, parameters);
                    }
                    else
                    {
                        settingsLink.Enabled = false;
                        settingsLink.CssClass = "disabled";
                    }
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Delete))
                    {
                        // JavaScriptStringEncode keeps quotes in the option name from breaking
                        // confirm(); returning false cancels the postback, and the id goes to
                        // gvSearchOptionList_RowCommand as CommandArgument.
                        const string ConfirmDeleteMessage = "return confirm('Are you sure you want to delete \"{0}\"?');";
                        string message = string.Format(CultureInfo.InvariantCulture, ConfirmDeleteMessage, HttpUtility.JavaScriptStringEncode(option.Name));
                        lbtnDelete.Attributes.Add("onclick", message);
                        lbtnDelete.CommandArgument = option.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                        // The class is appended to the one from markup, while the edit and
                        // settings links have theirs replaced.
                        lbtnDelete.CssClass += " disabled";
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvSearchOptionList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CommandEventArgs"/> instance containing the event data.</param>
        protected void gvSearchOptionList_RowCommand(object sender, CommandEventArgs e)
        {
            // Permission is checked again on the server, so a DeleteOption command posted without
            // Delete rights does nothing; an unparsable or unknown id is ignored.
            if (e.CommandName == "DeleteOption" && AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Delete))
            {
                string value = e.CommandArgument.ToString();
                int id = 0;

                if (int.TryParse(value, out id))
                {
                    SearchOption searchOption = this._searchCategoryService.GetSearchOption(id);

                    if (searchOption != null)
                    {
                        try
                        {
                            // An option that any other option has as its parent is refused with an
                            // error notice before anything is deleted.
                            SearchOptionCollection searchOptions = this._searchCategoryService.GetSearchOptionsByParentOptionId(searchOption.Id);
                            if (searchOptions.Count > 0)
                            {
                                NotifyHelper.SetMessage("Search option '" + searchOption.Name + "' deletion failed since it is in used as the parent for another option.", NotificationIconClassName.Error);
                                return;
                            }

                            // After a delete, paging restarts at page 1 and the grid reloads
                            // without the removed row.
                            this._searchCategoryService.DeleteSearchOption(id);
                            this.pagerOption.ResetCurrentPage();
                            this.LoadSearchOptions();

                            NotifyHelper.SetMessage("Search option '" + searchOption.Name + "' deleted successfully.", NotificationIconClassName.Ok);
                        }
                        catch (DataException)
                        {
                            // A DataException from any step in the try block is reported as the
                            // option being in use; other exceptions propagate.
                            NotifyHelper.SetMessage("Search option '" + searchOption.Name + "' deletion failed since it is in use.", NotificationIconClassName.Error);
                        }
                    }
                }
            }
        }

        protected void exportToExcel_OnClick(object sender, EventArgs e)
        {
            // In all-groups mode the click does nothing, and the button is hidden in that mode.
            if (this.IsFilterBySearchGroup)
            {
                try
                {
                    SearchGroup searchGroup = this._searchCategoryService.GetSearchGroup(SearchGroupId);

                    // A one-record range is fetched only to read TotalCount, the number of options
                    // in the group.
                    int totalCount = this._searchCategoryService.GetSearchOptionsBySearchGroupIdWithPaging(searchGroup.Id,
                        "", 0, 1).TotalCount.Value;

                    // Up to the configured limit the file is built during this request; above it
                    // the request is queued and the result is emailed.
                    if (totalCount <= Configuration.SearchOptionsGenerateLimit)
                    {
                        // The logged-in user's first and last names, joined by a space, are passed
                        // to the export with the other arguments.
                        string downloadFilePath = this._searchCategoryService.ExportSearchOptionsToExcel(searchGroup,
                            AdminContext.Current.LoggedUser.FirstName + " " + AdminContext.Current.LoggedUser.LastName, false, 1000);

                        if (!string.IsNullOrEmpty(downloadFilePath) && !string.IsNullOrEmpty(downloadFilePath))
                        {
                            // Sent as an attachment under the file's own name. Response.End ends
                            // the request by throwing ThreadAbortException, which the catch blocks
                            // below do not handle.
                            HttpContext.Current.Response.ContentType = "application/octet-stream";
                            Response.AppendHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(downloadFilePath) + "\"");
                            Response.WriteFile(downloadFilePath);
                            Response.End();
                        }
                    }
                    else
                    {
                        var contactService = ServiceFactory.CreateService<ContactService>();
                        ContactInformation info = contactService.GetContactInformation(ContactEntityType.User, AdminContext.Current.LoggedUser.Id);

                        // Queuing needs the user's first contact email to be non-empty; otherwise
                        // an error notice is shown and nothing is queued.
                        if (info.Emails.Count > 0 && !string.IsNullOrEmpty(info.Emails[0].Email.EmailAddress))
                        {
                            // The queued request asks for an xlsx export of this group for this
                            // site and user.
                            var downloadInformation = new ExcelDownloadInformation();
                            downloadInformation.ExcelFormat = ExcelFormat.Xlsx;
                            downloadInformation.SiteId = this.SiteId;
                            downloadInformation.ContentId = searchGroup.Id;
                            downloadInformation.UserId = AdminContext.Current.LoggedUser.Id;
                            downloadInformation.ContentType = ContentType.SearchGroup;
                            downloadInformation.IsProductTemplate = false;

                            var messageService = ServiceFactory.CreateService<MessagingService>();
                            messageService.QueueSearchOptionsReportDownloadInformation(downloadInformation);

                            // The notice states the limit and the address the file will be sent
                            // to.
                            NotifyHelper.SetMessage(string.Format("Exceed the maximum limit [{0}] search options. Template will be created offline and emailed to {1}.", Configuration.SearchOptionsGenerateLimit, info.Emails[0].Email.EmailAddress), NotificationIconClassName.Info);
                        }
                        else
                        {
                            NotifyHelper.SetMessage("User profile do not have a email address assign.", NotificationIconClassName.Error);
                        }
                    }
                }
                catch (MessagingException mex)
                {
                    // Queue failures are logged and shown to the user with the inner exception's
                    // message.
                    string message = "Failed to send the request information to template download queue error : " + mex.InnerException.Message;
                    Log.Error(message);
                    NotifyHelper.SetMessage(message, NotificationIconClassName.Error);
                }
                catch (VerticalPlatformException exception)
                {
                    // Other platform exceptions from the lookup, count or export are logged, and
                    // their message is shown.
                    Log.Error(exception);
                    NotifyHelper.SetMessage(exception.Message, NotificationIconClassName.Error);
                }
            }
        }
    }
}
