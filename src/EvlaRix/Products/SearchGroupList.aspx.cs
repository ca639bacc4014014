/*
 * Lists a site's search groups in a paged GridView, with filters by id and name, and lets
 * permitted users open add, edit and options pages or delete a group. Every request calls
 * LoadSearchGroups from OnLoad. It turns the pager's current page into a record range, fetches
 * that slice from SearchCategoryService, binds it and rebuilds the pager from the returned total.
 * gvSearchGroupList_RowDataBound then fills each row and enables or disables its links from
 * AdminContext permissions. On postbacks the filter, pager and delete handlers run after OnLoad,
 * reset or move the pager and load again so the grid shows their change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Search
{
	public class SearchGroupList : PageBase
	{
        /// <summary>
        /// Id filter text; anything that does not parse as an int means LoadSearchGroups applies no
        /// id filter.
        /// </summary>
        protected TextBox txtGroupId;
        /// <summary>
        /// Name filter, trimmed before use; a non-blank value also changes the page number given to
        /// each row's options link.
        /// </summary>
        protected TextBox txtGroupName;
        protected Button btnApplyFilter;
        protected Button btnRestFilter;
        protected HyperLink lnkAddSearchGroup;
        protected GridView gvSearchGroupList;
        /// <summary>
        /// Its CurrentPageNumber sets the record range in LoadSearchGroups, and its totals are
        /// rebuilt after each load that returns a count.
        /// </summary>
        protected Pager pagerGroup;

        /// <summary>
        /// _searchCategoryService
        /// </summary>
	    private readonly SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
        /// <summary>
        /// Gets Subsystem
        /// </summary>
        protected override AdminSubsystem Subsystem
		{
			// Together with Operation, this reports this page to PageBase as the search groups
			// list; the search option list page returns the same pair.
			get
			{
				return AdminSubsystem.SearchGroups;
			}
		}

        /// <summary>
        /// Gets Operation
        /// </summary>
        protected override AdminOperation Operation
		{
			get
			{
				return AdminOperation.List;
			}
		}

        /// <summary>
        /// Gets pager index.
        /// </summary>
        /// <value>The pager index.</value>
        public int PagerIndex
        {
            get
            {
                string pagerIndex = Request.QueryString["pi"];
                int index = 0;
                // A missing or non-numeric "pi" value leaves index at 0, which IntializePager
                // ignores.
                int.TryParse(pagerIndex, out index);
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

            // Set on every request before any load, so the pager and LoadSearchGroups work with
            // the same configured page size.
            pagerGroup.RecordsPerPage = Configuration.GetDefaultPageSize();
            if (!IsPostBack)
            {
                // Only the first request takes the page number from the query string, so later
                // pager clicks and filter postbacks are not pulled back to it.
                IntializePager();
                InitializeAddGroupLink();
            }
            // Also runs on postbacks; button and pager handlers fire after OnLoad and load again
            // with their own changes applied.
            LoadSearchGroups();
        }

        /// <summary>
        /// Intializes the pager.
        /// </summary>
	    private void IntializePager()
        {
            // Zero or negative values leave the pager on its own default page.
            if (PagerIndex > 0)
            {
                pagerGroup.CurrentPageNumber = PagerIndex;
            }
        }

        /// <summary>
        /// Initialize add group link.
        /// </summary>
        private void InitializeAddGroupLink()
        {
            // With Add permission the link opens the add-group popup with no parameters; without
            // it the link is hidden.
            if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Add))
            {
                lnkAddSearchGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSearchGroup, null);
            }
            else
            {
                lnkAddSearchGroup.Visible = false;
            }
        }

        /// <summary>
        /// Pagers the index click.
        /// </summary>
        protected void pagerGroup_PageIndexClick()
        {
            // The pager has already changed CurrentPageNumber, so reloading fetches the range for
            // the new page.
            LoadSearchGroups();
        }

        /// <summary>
        /// Rests the filter button on click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args.</param>
        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            // With both boxes cleared, LoadSearchGroups passes a null id and an empty name.
            txtGroupName.Text = string.Empty;
            txtGroupId.Text = string.Empty;
            // Paging starts from the first record again, because the unfiltered result has a
            // different size.
            pagerGroup.ResetCurrentPage();
            LoadSearchGroups();
        }

        /// <summary>
        /// The apply filter button on click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args.</param>
        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            // A new filter can change how many records match, so the pager goes back to the first
            // page before loading.
            pagerGroup.ResetCurrentPage();
            LoadSearchGroups();
        }

        /// <summary>
        /// Loads the search groups.
        /// </summary>
        private void LoadSearchGroups()
        {
            int pageSize = Configuration.GetDefaultPageSize();
            int siteId = AdminContext.Current.Site.Id;
            // The range is 1-based and inclusive: page 3 with a page size of 20 gives startIndex
            // 41 and endIndex 60, and page 1 gives 1 to 20.
            int startIndex = (pagerGroup.CurrentPageNumber - 1) * pageSize + 1;
            int endIndex = startIndex + pageSize - 1;
            int? id = null;
            int intId;
            // Blank or non-numeric id text leaves id null, so only text that parses as an int
            // filters by id.
            if (int.TryParse(txtGroupId.Text, out intId))
            {
                id = intId;
            }
            string name = txtGroupName.Text.Trim();

            SearchGroupCollection searchGroups = _searchCategoryService.GetSearchGroupsBySiteIdWithPaging(siteId, id, name, startIndex, endIndex);
            gvSearchGroupList.DataSource = searchGroups;
            gvSearchGroupList.DataBind();

	        // When the service returns no total, the pager is not rebuilt and keeps its previous
	        // totals.
	        if (searchGroups.TotalCount != null)
            {
                pagerGroup.TotalRecords = searchGroups.TotalCount.Value;
                pagerGroup.CreatePager();
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvSearchGroupList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvSearchGroupList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows carry no SearchGroup data item, so the cast gives null and
            // those rows are skipped.
            SearchGroup group = e.Row.DataItem as SearchGroup;
            if (group != null)
            {
                Label lblId = e.Row.FindControl("lblId") as Label;
                if (lblId != null)
                {
                    lblId.Text = group.Id.ToString(CultureInfo.CurrentCulture);
                }

                Label lblName = e.Row.FindControl("lblName") as Label;
                if (lblName != null)
                {
                    // Free-text fields are HTML-encoded before they go into labels; the numeric id
                    // is written as is.
                    lblName.Text = HttpUtility.HtmlEncode(group.Name);
                }

                Label lblDescription = e.Row.FindControl("lblDescription") as Label;
                if (lblDescription != null)
                {
                    lblDescription.Text = HttpUtility.HtmlEncode(group.Description);
                }

                Label lblPrefix = e.Row.FindControl("lblPrefix") as Label;
                if (lblPrefix != null)
                {
                    lblPrefix.Text = HttpUtility.HtmlEncode(group.PrefixText);
                }

                Label lblSuffix = e.Row.FindControl("lblSuffix") as Label;
                if (lblSuffix != null)
                {
                    lblSuffix.Text = HttpUtility.HtmlEncode(group.SuffixText);
                }

                CheckBox chkAddOptionsAutomatically = e.Row.FindControl("chkAddOptionsAutomatically") as CheckBox;
                if (chkAddOptionsAutomatically != null)
                {
                    chkAddOptionsAutomatically.Checked = group.AddOptionsAutomatically;
                }

                CheckBox searchEnabledCheckBox = e.Row.FindControl("searchEnabledCheckBox") as CheckBox;
                if (searchEnabledCheckBox != null)
                {
                    searchEnabledCheckBox.Checked = group.SearchEnabled;
                }

                CheckBox lockedCheckBox = e.Row.FindControl("lockedCheckBox") as CheckBox;
                if (lockedCheckBox != null)
                {
                    lockedCheckBox.Checked = group.Locked;
                }

                Label lblParentGroup = e.Row.FindControl("lblParentGroup") as Label;
                if (lblParentGroup != null)
                {
                    // A group without a parent leaves both parent labels empty; a group with a
                    // parent costs one extra service call per row to get the parent's name and id.
                    if (group.ParentSearchGroupId != null)
                    {
                        SearchGroup parentSearchGroup = _searchCategoryService.GetSearchGroup(group.ParentSearchGroupId.Value);

                        lblParentGroup.Text = HttpUtility.HtmlEncode(parentSearchGroup.Name);

                        Label lblParentGroupId = e.Row.FindControl("lblParentGroupId") as Label;
                        if (lblParentGroupId != null)
                        {
                            lblParentGroupId.Text = parentSearchGroup.Id.ToString(CultureInfo.CurrentCulture);
                        }
                    }
                }

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    // The edit link passes the group id under "sgid" to the same popup the add
                    // link uses; without Edit permission it stays visible but disabled.
                    if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Edit))
                    {
                        var parameters = new Dictionary<string, string>();
                        parameters.Add("sgid", group.Id.ToString(CultureInfo.InvariantCulture));

                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSearchGroup, parameters);
                    }
                    else
                    {
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass = "disabled";
                    }
                }
                HyperLink lnkOptions = e.Row.FindControl("lnkOptions") as HyperLink;
                if (lnkOptions != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Edit))
                        {
                        // With a name filter typed, the options editor URL gets page 1; otherwise
                        // it gets the pager's current page.
                        if (string.IsNullOrEmpty(txtGroupName.Text.Trim()))
                        {
                            lnkOptions.NavigateUrl = Navigation.GetSearchGroupOptionsEditorPageUrl(group.Id, pagerGroup.CurrentPageNumber);
                        }
                        else
                        {
                            lnkOptions.NavigateUrl = Navigation.GetSearchGroupOptionsEditorPageUrl(group.Id, 1);
                        }
                    }
                    else
                    {
                        lnkOptions.Enabled = false;
                        lnkOptions.CssClass = "disabled";
                    }
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Delete))
                        {
                            // JavaScriptStringEncode keeps quotes in the name from breaking the
                            // confirm() call, and returning false from onclick cancels the
                            // postback.
                            const string ConfirmDeleteMessage = "return confirm('Are you sure you want to delete \"{0}\"?');";
                            string message = string.Format(CultureInfo.InvariantCulture, ConfirmDeleteMessage, HttpUtility.JavaScriptStringEncode(group.Name));
                            lbtnDelete.Attributes.Add("onclick", message);
                            // The id travels as the CommandArgument to
                            // gvSearchGroupList_RowCommand, which parses it back.
                            lbtnDelete.CommandArgument = group.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                        // The class is appended to whatever the markup sets, while the edit and
                        // options links have their class replaced.
                        lbtnDelete.CssClass += " disabled";
                    }
                }

                LinkButton exportToExcel = e.Row.FindControl("exportToExcel") as LinkButton;
                if (exportToExcel != null)
                {
                    exportToExcel.CommandArgument = group.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvSearchGroupList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CommandEventArgs"/> instance containing the event data.</param>
        protected void gvSearchGroupList_RowCommand(object sender, CommandEventArgs e)
        {
            // Permission is checked again on the server, so a DeleteGroup command posted without
            // Delete rights does nothing.
            if (e.CommandName == "DeleteGroup" && AdminContext.IsAuthorized(AdminSubsystem.SearchGroups, AdminOperation.Delete))
            {
                string value = e.CommandArgument.ToString();
                int id = 0;

                // A non-numeric argument, or an id that no longer resolves to a group, is ignored
                // without a message.
                if (int.TryParse(value, out id))
                {
                    SearchGroup group = _searchCategoryService.GetSearchGroup(id);

                    if (group != null)
                    {
                        try
                        {
                            // A group that is the parent of any other group is refused with an
                            // error notice, and nothing is deleted.
                            SearchGroupCollection searchGroups = _searchCategoryService.GetSearchGroupsByParentSearchGroupId(group.Id);
                            if (searchGroups.Count > 0)
                            {
                                NotifyHelper.SetMessage("Search group '" + group.Name + "' deletion failed since it is used as a parent for another group.", NotificationIconClassName.Error);
                                return;
                            }

                            // After a delete, paging restarts at page 1 and the grid reloads so
                            // the removed row disappears.
                            _searchCategoryService.DeleteSearchGroup(id);
                            pagerGroup.ResetCurrentPage();
                            LoadSearchGroups();
                            NotifyHelper.SetMessage("Search group '" + group.Name + "' deleted successfully.", NotificationIconClassName.Ok);
                        }
                        catch (DataException)
                        {
                            // A DataException from any service call in the try block is reported
                            // as the group being in use; other exceptions propagate.
                            NotifyHelper.SetMessage("Search group '" + group.Name + "' deletion failed since it is in use.", NotificationIconClassName.Error);
                        }
                    }
                }
            }
        }
    }
}
