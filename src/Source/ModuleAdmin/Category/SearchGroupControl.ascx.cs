/*
 * Shows the search groups attached to a category in a grid, with links to add, edit and remove
 * groups and to pick a group's search options. On every load it sets the add link and binds the
 * grid to CategoryInfoModel.SearchGroups. For each row it looks up the shared search group by id
 * to show its id, name and description. Matrix text, flags, sort order, display options and width
 * come from the category's own record. The row index goes into the popup links and the remove
 * command, and removal deletes that index from the list and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvlaRix.ModuleAdmin;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class SearchGroupControl : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        #region Private Members

        /// <summary>
        /// Created once per control instance and shared by every row during binding, both for the
        /// search group lookup and for the display option checks.
        /// </summary>
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        #endregion

        #region Event Handling

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs on first load and on every postback. A remove command is handled after this, so
            // that handler binds the grid a second time.
            InitializeLinks();
            SetControlData();
        }

        #endregion
                
        #region Helper Methods

        /// <summary>
        /// Initialize page links.
        /// </summary>
        private void InitializeLinks()
        {
            var queryString = new Dictionary<string, string>();
            // -1 tells the AddCategorySearchGroup popup that no existing row is being edited, so
            // it adds a new group.
            queryString.Add("colIndx", "-1");
            lnkAddSearchGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCategorySearchGroup, queryString);
        }

        /// <summary>
        /// Set control data.
        /// </summary>
        private void SetControlData()
        {
            // Each grid row index is also the group's position in SearchGroups, because the grid
            // is bound straight to that list.
            gvSearchGroup.DataSource = CategoryInfoModel.SearchGroups;
            gvSearchGroup.DataBind();
        }

        #endregion

        #region Event Handling

        protected void gvSearchGroup_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemoveSearchGroup")
            {
                // Parses the row index written during binding; "0" removes the first group.
                var colIndx = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                CategoryInfoModel.SearchGroups.RemoveAt(colIndx);
                // Rebinding shows the list without the removed group, since the binding in OnLoad
                // ran before the removal.
                SetControlData();
            }
        }

        /// <summary>
        /// Sets column values for the table after row has been bound to grid view.
        /// </summary>
        protected void gvSearchGroup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Non-data rows such as the header have no CategorySearchGroupInformation and are
            // skipped.
            var dataSource = e.Row.DataItem as CategorySearchGroupInformation;
            
            if (dataSource != null)
            {
                // Each data row makes one service call for the search group, so binding n rows
                // makes n lookups. Values from the looked-up group and values from the category's
                // own record are kept in two separate variables.
                var searchGroup = _searchCategoryService.GetSearchGroup(dataSource.CategorySearchGroup.SearchGroupId);
                var categorySearchGroup = dataSource.CategorySearchGroup;

                //Find and set column id
                var searchGroupId = e.Row.FindControl("lblId") as Label;
                if (searchGroupId != null)
                {
                    searchGroupId.Text = searchGroup.Id.ToString(CultureInfo.CurrentCulture);
                }

                //Find and set column Name
                var searchGroupName = e.Row.FindControl("lblName") as Label;
                if (searchGroupName != null)
                {
                    searchGroupName.Text = searchGroup.Name;
                }

                //Find and set column description
                var searchGroupDescription = e.Row.FindControl("lblDescription") as Label;
                if (searchGroupDescription != null)
                {
                    searchGroupDescription.Text = searchGroup.Description;
                }

                //Find and set column Matrix prefix
                var matrixPrefix = e.Row.FindControl("lblMatrixPrefix") as Label;
                if (matrixPrefix != null)
                {
                    matrixPrefix.Text = categorySearchGroup.MatrixPrefix;
                }

                //Find and set column Matrix suffix
                var matrixSuffix = e.Row.FindControl("lblMatrixSuffix") as Label;
                if (matrixSuffix != null)
                {
                    matrixSuffix.Text = categorySearchGroup.MatrixSuffix;
                }

                //Find and set column searchable.
                var searchable = e.Row.FindControl("chkSearchableValue") as CheckBox;
                if (searchable != null)
                {
                    searchable.Checked = categorySearchGroup.Searchable;
                }

                //Find and set search sort order.
                var searchSortOrder = e.Row.FindControl("lblSearchSortOrder") as Label;
                if (searchSortOrder != null)
                {
                    // The sort order is written with the invariant culture, unlike the id above,
                    // which uses the current culture.
                    searchSortOrder.Text = categorySearchGroup.SearchSortOrder.ToString(CultureInfo.InvariantCulture);
                }

                //Find and set 'include all' values for check box.
                var includeAll = e.Row.FindControl("chkIncludeAll") as CheckBox;
                if (includeAll != null)
                {
                    includeAll.Checked = categorySearchGroup.IncludeAllOptions;
                }

                //Find and set 'expand on load' values for check box.
                var expandOnLoad = e.Row.FindControl("expandOnLoad") as CheckBox;
                if (expandOnLoad != null)
                {
                    expandOnLoad.Checked = categorySearchGroup.ExpandOnLoad;
                }

                //Find and set 'search options' link for editing.
                var searchOptionsLink = e.Row.FindControl("lnkSearchOptions") as HyperLink;
                if (searchOptionsLink != null)
                {
                    // When all options are included there is nothing to choose, so the options
                    // link is disabled and gets no URL. Otherwise it opens the options popup for
                    // this row's index.
                    if (categorySearchGroup.IncludeAllOptions)
                    {
                        searchOptionsLink.Enabled = false;
                    }
                    else
                    {
                        var rowIndx = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                        var queryString = new Dictionary<string, string>();
                        queryString.Add("colIndx", rowIndx);
                        // Uses the same row index as the edit link but opens
                        // AddCategorySearchGroupSearchOptions instead of AddCategorySearchGroup.
                        searchOptionsLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCategorySearchGroupSearchOptions, queryString);
                    }
                }

                //Find and set search group for editing.
                var editSearchGroupLink = e.Row.FindControl("lnkEdit") as HyperLink;
                if (editSearchGroupLink != null)
                {
                    var queryString = new Dictionary<string, string>();
                    queryString.Add("colIndx", e.Row.RowIndex.ToString(CultureInfo.InvariantCulture));
                    editSearchGroupLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddCategorySearchGroup, queryString);
                }

                //Find and set remove button click.
                var removeSearchGroupButton = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (removeSearchGroupButton != null)
                {
                    removeSearchGroupButton.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }

                //Find and set filter search option
                var filterSearchOptions = e.Row.FindControl("filterSearchOptions") as CheckBox;
                if (filterSearchOptions != null)
                {
                    filterSearchOptions.Checked = categorySearchGroup.FilterSearchOptions;
                }

                var displayNameLabel = e.Row.FindControl("displayNameLabel") as Label;
                displayNameLabel.Text = categorySearchGroup.DisplayName;

                var showInMatrix = e.Row.FindControl("showInMatrix") as CheckBox;
                // DisplayOptions holds several display settings in one value. The service checks
                // each option separately, so ShowInMatrix and ShowInComparePage can be on or off
                // independently.
                showInMatrix.Checked = _searchCategoryService.IsCategorySearchGroupDisplayOptionEnabled(
                    categorySearchGroup.DisplayOptions, CategorySearchGroupDisplayOption.ShowInMatrix);

                var showInComparePage = e.Row.FindControl("showInComparePage") as CheckBox;
                showInComparePage.Checked = _searchCategoryService.IsCategorySearchGroupDisplayOptionEnabled(
                    categorySearchGroup.DisplayOptions, CategorySearchGroupDisplayOption.ShowInComparePage);

                var cssWidthLabel = e.Row.FindControl("columnWidth") as Label;
                // CssWidth is shown as a percentage, for example 25 becomes "25%".
                cssWidthLabel.Text = String.Format("{0}%", categorySearchGroup.CssWidth);

                var sendToMatrix = e.Row.FindControl("sendToMatrix") as CheckBox;
                sendToMatrix.Checked = categorySearchGroup.SendToMatrix;
            }
        }

        #endregion
    }
}
