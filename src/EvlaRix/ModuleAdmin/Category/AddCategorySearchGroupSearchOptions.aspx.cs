/*
 * Lets an admin manage which search options belong to one search group of the category held in
 * CategoryInfoModel, with the group chosen by the "colIndx" query value. Two panels take turns
 * being visible: the selected-options grid lists the group's CategorySearchGroupSearchOptions, and
 * the add panel lists the group's search options page by page from SearchCategoryService, filtered
 * by name. Adding, removing and re-sorting all change that in-memory collection directly through
 * SearchGroupSearchOptions, and nothing here writes back through the service. Row buttons carry
 * their grid row index as the command argument, and the RowCommand handlers turn it back into a
 * row or a collection position.
 */
using System;
using System.Text;
using System.Globalization;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddCategorySearchGroupSearchOptions : DialogBase
    {
        #region Properties

        /// <summary>
        /// Created once per page instance and used only for reads: single-option lookups and paged
        /// or unpaged option lists.
        /// </summary>
        SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        public override string Title
        {
            get
            {
                return "Add Search Options";
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Close;
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Parses the "colIndx" query value on every read and gives -1 when it is missing or not an
        /// integer; the result indexes CategoryInfoModel.SearchGroups.
        /// </summary>
        private int SearchGroupIndex
        {
            get
            {
                int index = -1;
                int tmpIndex;
                if (int.TryParse(Request.QueryString["colIndx"], out tmpIndex))
                {
                    index = tmpIndex;
                }
                return index;
            }
        }

        /// <summary>
        /// Kept in ViewState so it survives postbacks; a read gives 1 when nothing or an empty
        /// value is stored.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pIndex = 1;
                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return pIndex;
            }
            set
            {
                this.ViewState["PageIndex"] = value;
            }
        }

        /// <summary>
        /// Read through on every access rather than cached, so Add, RemoveAt and Clear here change
        /// the model's own collection for the selected group.
        /// </summary>
        private VerticalPlatform.Core.Data.Collections.CategorySearchGroupSearchOptionCollection SearchGroupSearchOptions
        {
            get
            {
                return CategoryInfoModel.SearchGroups[SearchGroupIndex].CategorySearchGroupSearchOptions;
            }
        }
        #endregion


        #region Page Load Methods

        /// <summary>
        /// Runs on every load, postbacks included, so the pager has its page size before its page
        /// events call LoadSearchOptions.
        /// </summary>
        private void IntializePager()
        {
            pagerOption.RecordsPerPage = Configuration.GetDefaultPageSize();
        }

        protected override void OnLoad(EventArgs e)
        {
            IntializePager();
            // Grids are bound only on the first request; on postbacks they are restored from view
            // state and rebound by the handlers that change data.
            if (!IsPostBack)
            {
                divAddOptions.Visible = false;
                divSelectedOptions.Visible = true;
                LoadSelectedSearchOptions();
                LoadSearchOptions();
            }
        }

        #endregion

        #region Loading data methods

        /// <summary>
        /// Binds the selected grid straight to the model collection, so grid row N is collection
        /// item N, which the delete command relies on.
        /// </summary>
        private void LoadSelectedSearchOptions()
        {

            gvSelectedOptionList.DataSource = SearchGroupSearchOptions;
            gvSelectedOptionList.DataBind();
            // Only switches the Remove All and Apply Changes buttons on; lbtnRemoveAll_Click hides
            // Remove All itself when the list is cleared.
            if (SearchGroupSearchOptions.Count > 0)
            {
                lbtnRemoveAll.Visible = true;
                btnApplyChanges.Visible = true;
            }

        }

        private void LoadSearchOptions()
        {
            VerticalPlatform.Core.Data.Entities.CategorySearchGroup dbSearchGroup = CategoryInfoModel.SearchGroups[SearchGroupIndex].CategorySearchGroup;
            int pageSize = Configuration.GetDefaultPageSize();
            // Converts the pager's 1-based page number to a 1-based inclusive row range: with a
            // page size of 20, page 3 gives start 41 and end 60.
            int start = ((pagerOption.CurrentPageNumber - 1) * pageSize) + 1;
            int end = start + pageSize - 1;
            // Trimmed so leading or trailing spaces in the filter box do not change the match.
            string optionName = txtOptionName.Text.Trim();

            VerticalPlatform.Core.Data.Collections.SearchOptionCollection options = _searchCategoryService.GetSearchOptionsBySearchGroupIdWithPaging(dbSearchGroup.SearchGroupId, optionName, start, end);

            gvSearchOptionList.DataSource = options;
            gvSearchOptionList.DataBind();

            int? searchOptionsCount;
            searchOptionsCount = options.TotalCount;
            // When there is no total, the pager is not rebuilt and Add All keeps its previous
            // visibility.
            if (searchOptionsCount.HasValue)
            {
                pagerOption.TotalRecords = options.TotalCount.Value;
                pagerOption.CreatePager();
                // Add All is hidden when the number selected equals the total the query reports,
                // for example 12 selected of 12; that total reflects the current name filter.
                if (SearchGroupSearchOptions.Count == options.TotalCount.GetValueOrDefault() && options.TotalCount.HasValue)
                {
                    lbtnAddAll.Visible = false;
                }
                else
                {
                    lbtnAddAll.Visible = true;
                }
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Returns true when no selected entry has this search option id, found by a linear scan of
        /// the model collection.
        /// </summary>
        private bool IsNonExistingSearchOption(int optionId)
        {
            CategorySearchGroupSearchOption option = SearchGroupSearchOptions.FirstOrDefault(a => a.SearchOptionId == optionId);
            if (option == null)
            {
                return true;
            }

            return false;
        }

        #endregion


        #region Event Handlers

        public override void OnSave()
        {
            // Raises the dialog's Save event with an empty message; the handlers below have
            // already applied the selections to the model.
            OnDialogEvent(this, DialogEventResult.Save, string.Empty, true);
        }

        #region Selected Options Grid Methods

        protected void gvSelectedOptionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null for header and footer rows, so only data rows are filled.
            CategorySearchGroupSearchOption sgOption = e.Row.DataItem as CategorySearchGroupSearchOption;
            if (sgOption != null)
            {
                // Fetches the full search option for each row to get its id and name, which makes
                // one service call per selected entry.
                SearchOption option = _searchCategoryService.GetSearchOption(sgOption.SearchOptionId);
           
                Label lblOptionID = e.Row.FindControl("lblId") as Label;
                if (lblOptionID != null)
                    lblOptionID.Text = option.Id.ToString(CultureInfo.CurrentCulture);
                Label lblOptionName = e.Row.FindControl("lblName") as Label;

                // We don' want the name to be long.. truncating to 30 charactes..

                if (lblOptionName != null)
                    if (option.Name.Length > 30)
                    {
                      lblOptionName.Text = option.Name.Substring(0, 30) + "...";
                    }
                    else
                    {
                        lblOptionName.Text = option.Name;
                    }
                LinkButton lbtnEdit = e.Row.FindControl("lbtnEditSearchOption") as LinkButton;
               
                // Edit and Remove both carry the row index so RowCommand can find the row and the
                // matching collection entry.
                lbtnEdit.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);

                TextBox txtSortOrder = e.Row.FindControl("txtSortOrder") as TextBox;
                if (txtSortOrder != null)
                {
                    txtSortOrder.Text = sgOption.SortOrder.ToString(CultureInfo.InvariantCulture);
                    // The sort order box starts disabled; Edit enables it, and
                    // btnApplyChanges_Click reads only rows whose box is enabled.
                    txtSortOrder.Enabled = false;
                    txtSortOrder.CssClass = "dissabled";
                };
                LinkButton lbtnDelete = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        protected void gvSelectedOptionList_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteSearchOption")
            {
                int rowIndex = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out rowIndex))
                {
                    // The row index equals the collection position because the grid was bound
                    // directly to this collection; a non-numeric argument removes nothing.
                    SearchGroupSearchOptions.RemoveAt(rowIndex);
                }
                btnAddOption.Visible = true;
                // Rebinding after a removal gives the remaining rows fresh indexes, which keeps
                // later Remove arguments in step with the collection.
                LoadSelectedSearchOptions();
            }
            else if (e.CommandName == "editSearchOption")
            {
                // Enables only this row's sort order box; that enabled state marks the row for
                // btnApplyChanges_Click.
                TextBox txtSortOrder = gvSelectedOptionList.Rows[Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture)].FindControl("txtSortOrder") as TextBox;
                txtSortOrder.Enabled = true;
                txtSortOrder.CssClass = string.Empty;
            }
        }

        #endregion

        #region Add Search Options Grid Methods

        protected void gvSearchOptionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            SearchOption searchOption = e.Row.DataItem as SearchOption;
            // Handles data rows only, because header and footer rows have no DataItem.
            if (searchOption != null)
            {
                Label lblOptionID = e.Row.FindControl("lblId") as Label;
                if (lblOptionID != null)
                    lblOptionID.Text = searchOption.Id.ToString(CultureInfo.CurrentCulture);

                // We don' want the name to be long.. truncating to 30 charactes..
                Label lblOptionName = e.Row.FindControl("lblName") as Label;
                if (lblOptionName != null)
                    if (searchOption.Name.Length > 30)
                    {
                        lblOptionName.Text = searchOption.Name.Substring(0, 30) + "...";
                    }
                    else
                    {
                        lblOptionName.Text = searchOption.Name;
                    }
                CheckBox chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                if (chkEnabled != null)
                {
                    chkEnabled.Checked = searchOption.Enabled;
                }
                TextBox txtSortOrder = e.Row.FindControl("txtSortOrder") as TextBox;

                // An option that is already selected has its sort order box hidden here and its
                // Add button disabled below, so each option can be added only once.
                if (txtSortOrder != null && !IsNonExistingSearchOption(searchOption.Id))
                {
                    txtSortOrder.Visible = false;
                }

                LinkButton lbtnAdd = e.Row.FindControl("lbtnAdd") as LinkButton;
                if (lbtnAdd != null)
                {
                    if (IsNonExistingSearchOption(searchOption.Id))
                    {
                        // Only rows that can be added get their row index as the command argument.
                        lbtnAdd.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        lbtnAdd.Enabled = false;
                    }
                }
            }
        }

        protected void gvSearchOptionList_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "AddOption")
            {
                int gvRowIndex = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out gvRowIndex))
                {
                    // get selected option

                    GridViewRow seletedGvRow = gvSearchOptionList.Rows[gvRowIndex];
                    int optionId = 0;
                    string notifyMsg = string.Empty;
                    string notifyType = "ok";
                    // The id is read back from the row's label because the data item is available
                    // only during data binding.
                    if (int.TryParse(((Label)seletedGvRow.Cells[0].FindControl("lblId")).Text, out optionId))
                    {
                        // Checked again here because the selection may have changed after this
                        // page was bound.
                        if (IsNonExistingSearchOption(optionId))
                        {
                            string sortOrderTxt = ((TextBox)seletedGvRow.Cells[3].FindControl("txtSortOrder")).Text;
                            int sortOrder = 0;
                            // A non-numeric sort order adds nothing and produces a warning
                            // instead.
                            if (int.TryParse(sortOrderTxt, out sortOrder))
                            {
                                AddEditSearchOption(optionId, sortOrder);
                                // Rebinding shows the new option's row with its Add button
                                // disabled; the selected grid is rebound when the user goes back.
                                LoadSearchOptions();
                            }
                            else
                            {
                                notifyMsg = "Please enter a numeric value for sort order.";
                                notifyType = "warning";
                            }
                        }
                        else
                        {
                            notifyMsg = "The search option is already added.";
                            notifyType = "warning";
                        }
                    }
                    else
                    {
                        notifyMsg = "The selected search group does not have any options.";
                        notifyType = "warning";
                    }

                    // Called on every path; on success the message text is empty and the type is
                    // "ok".
                    Helpers.NotifyHelper.SetMessage(notifyMsg, notifyType);
                }
            }
        }

        #endregion

        #region Search Option Methods

        /// <summary>
        /// Adds an entry when the option is not yet selected, and otherwise changes only the
        /// existing entry's sort order; for example, option 7 with sort order 3 adds a new entry,
        /// and a second call with 5 updates that entry to 5.
        /// </summary>
        private void AddEditSearchOption(int optionId, int sortOrder)
        {
            if (IsNonExistingSearchOption(optionId))
            {
                CategorySearchGroupSearchOption sgOption = new CategorySearchGroupSearchOption();
                sgOption.SearchOptionId = optionId;
                sgOption.SortOrder = sortOrder;
                SearchGroupSearchOptions.Add(sgOption);
            }
            else
            {
                CategorySearchGroupSearchOption option = SearchGroupSearchOptions.FirstOrDefault(s => s.SearchOptionId == optionId);
                if (option != null)
                {
                    option.SortOrder = sortOrder;
                }
            }
        }

        private void AddAllSearchOptions()
        {
            VerticalPlatform.Core.Data.Entities.CategorySearchGroup dbSearchGroup = CategoryInfoModel.SearchGroups[SearchGroupIndex].CategorySearchGroup;
            // Takes all options of the group with no paging and no name filter, unlike
            // LoadSearchOptions.
            VerticalPlatform.Core.Data.Collections.SearchOptionCollection options = _searchCategoryService.GetSearchOptionsBySearchGroupId(dbSearchGroup.SearchGroupId);
            foreach (SearchOption option in options)
            {
                // Options that are already selected keep their sort order, and each new one gets
                // sort order 1.
                if (IsNonExistingSearchOption(option.Id))
                {
                    AddEditSearchOption(option.Id, 1);
                }
            }
        }


        #endregion

        #region Button Click Methods

        protected void btnAddOption_Click(object sender, EventArgs e)
        {
            // Switches to the add panel and binds it at the pager's current page with the current
            // filter.
            divAddOptions.Visible = true;
            divSelectedOptions.Visible = false;
            LoadSearchOptions();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            divAddOptions.Visible = false;
            divSelectedOptions.Visible = true;
            // Rebinds so that options added in the other panel appear.
            LoadSelectedSearchOptions();

        }

        #endregion

        #region Pager Events
        protected void pagerOption_PageIndexClick()
        {
            // Rebinds at the pager's new current page and keeps the name filter.
            LoadSearchOptions();
        }
        #endregion

        #region Filtering

        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            // Goes back to the first page because the filtered result may have fewer pages than
            // the current page number.
            pagerOption.ResetCurrentPage();
            LoadSearchOptions();
        }

        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            // Clears the name filter so that all options of the group are listed again, starting
            // from the first page.
            txtOptionName.Text = string.Empty;
            pagerOption.ResetCurrentPage();
            LoadSearchOptions();
        }

        #endregion

        protected void lbtnAddAll_Click(object sender, EventArgs e)
        {
            divAddOptions.Visible = false;
            divSelectedOptions.Visible = true;
            // Adds the options before rebinding so the selected grid shows the full set.
            AddAllSearchOptions();
            LoadSelectedSearchOptions();
        }

        protected void lbtnRemoveAll_Click(object sender, EventArgs e)
        {
            // Hidden here because LoadSelectedSearchOptions only turns this button on, never off.
            lbtnRemoveAll.Visible = false;
            SearchGroupSearchOptions.Clear();
            LoadSelectedSearchOptions();
        }

        protected void btnApplyChanges_Click(object sender, EventArgs e)
        {
            StringBuilder errMsg = new StringBuilder();
            // Only rows whose sort order box was enabled by Edit are applied; a valid number
            // updates its entry even when other rows fail.
            foreach (GridViewRow gvRow in gvSelectedOptionList.Rows)
            {
                int optionId = 0;
                if (int.TryParse(((Label)gvRow.Cells[0].FindControl("lblId")).Text, out optionId))
                {
                    TextBox txtSortOrder = gvRow.FindControl("txtSortOrder") as TextBox;

                    if (txtSortOrder.Enabled)
                    {
                        string sortOrderTxt = ((TextBox)gvRow.Cells[3].FindControl("txtSortOrder")).Text;
                        int sortOrder = 0;
                        if (int.TryParse(sortOrderTxt, out sortOrder))
                        {
                            AddEditSearchOption(optionId, sortOrder);
                            LoadSearchOptions();
                        }
                        else
                        {
                            // Invalid entries are collected so that one message lists every
                            // failing option id.
                            errMsg.Append("Please enter a numeric value for sort order for search option: " + optionId);
                        }
                    }
                }
            }
            // On success the grid is rebound, which disables every sort order box again.
            if (string.IsNullOrEmpty(errMsg.ToString()))
            {
                Helpers.NotifyHelper.SetMessage("Search options added successfully.", "ok");
                LoadSelectedSearchOptions();
            }
            else
            {
                Helpers.NotifyHelper.SetMessage(errMsg.ToString(), "error");
            }
        }
        #endregion

    }
}
