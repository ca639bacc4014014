/*
 * A dialog page that edits which search options belong to one search group of a guided browse held
 * in CategoryInfoModel. The query string selects the list of browses (gbtype), the browse within
 * it (colIndx) and the group within that browse (chiIndx), and every handler reaches the group
 * again through GuidedBrowseSearchGroups[SearchGroupIndex]. Two panels take turns being visible:
 * one grid of options already in the group, and one filterable, paged grid of every option the
 * service returns for the group's SearchGroupId. Adding, removing and re-sorting change the
 * group's option collection directly, and no call in this page writes those changes back through
 * the service.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddGuidedBrowseSearchOptions : DialogBase
    {
        /// <summary>
        /// A new service instance is created for each page instance, so each request gets its own.
        /// </summary>
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        #region ID's

        public override string Title
        {
            get { return "Add Search Options"; }
        }

        public override DialogButtons Buttons
        {
            get { return DialogButtons.Save; }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Returns -1 when colIndx is absent or not an integer; the value is used directly as an
        /// index into the guided browse list.
        /// </summary>
        public int GroupCollectionIndex
        {
            get
            {
                int result = -1;
                int indx;
                if (int.TryParse(Request.QueryString["colIndx"], out indx))
                {
                    result = indx;
                }
                return result;
            }
        }

        /// <summary>
        /// Same parsing as GroupCollectionIndex, for chiIndx; -1 when missing or not numeric, and
        /// it is used directly to index the browse's search groups.
        /// </summary>
        public int SearchGroupIndex
        {
            get
            {
                int result = -1;
                int indx;
                if (int.TryParse(Request.QueryString["chiIndx"], out indx))
                {
                    result = indx;
                }
                return result;
            }
        }

        private int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// One-based page number kept in ViewState so it survives postbacks; it reads as 1 when
        /// nothing has been stored yet.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageIndex = 1;
                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return pageIndex;
            }
            set { ViewState["PageIndex"] = value; }
        }

        /// <summary>
        /// The parsed integer is cast to the enum as it is; when gbtype is missing or not numeric
        /// the type is GuidedBrowse.
        /// </summary>
        public GuidedBrowseType BrowseType
        {
            get
            {
                GuidedBrowseType browseType = GuidedBrowseType.GuidedBrowse;
                int indx;
                if (int.TryParse(Request.QueryString["gbtype"], out indx))
                {
                    browseType = (GuidedBrowseType)indx;
                }
                return browseType;
            }
        }

        /// <summary>
        /// GuidedBrowse reads from GuidedBrowses, and every other browse type reads from
        /// FixedGuidedBrowses, both indexed by GroupCollectionIndex.
        /// </summary>
        public GuidedBrowseSearchGroupInformationCollection GuidedBrowseSearchGroups
        {
            get
            {
                if (BrowseType == GuidedBrowseType.GuidedBrowse)
                {
                    return CategoryInfoModel.GuidedBrowses[GroupCollectionIndex].GuidedBrowseSearchGroups;
                }
                else
                {
                    return CategoryInfoModel.FixedGuidedBrowses[GroupCollectionIndex].GuidedBrowseSearchGroups;
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Set during init so the pager's page size matches the PageSize used to compute row
            // ranges in LoadSearchOptions.
            pagerOption.RecordsPerPage = PageSize;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The first request opens on the selected-options panel; on postbacks each handler
            // rebinds whatever it changed.
            if (!IsPostBack)
            {
                divAddOptions.Visible = false;
                divSelectedOptions.Visible = true;

                LoadSelectedSearchOptions();
                LoadSearchOptions();
            }
        }

        private void LoadSelectedSearchOptions()
        {
            GuidedBrowseSearchGroupInformation selectedSearchGroup = GuidedBrowseSearchGroups[SearchGroupIndex];
            gvSelectedOptionList.DataSource = selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions;
            gvSelectedOptionList.DataBind();

            // These controls are only switched on here, never off, so an empty group leaves them
            // at their markup default.
            if (selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions.Count > 0)
            {
                lbtnRemoveAll.Visible = true;
                btnApplyChanges.Visible = true;
            }
        }

        private void LoadSearchOptions()
        {
            GuidedBrowseSearchGroupInformation selectedSearchGroup = GuidedBrowseSearchGroups[SearchGroupIndex];

            // Inclusive one-based row range, e.g. PageIndex 3 and PageSize 20 give rows 41 to 60.
            int fromRow = ((PageIndex - 1) * PageSize) + 1;
            int toRow = fromRow + PageSize - 1;

            string optionName = txtOptionName.Text.Trim();
            string optionIdStr = searchOptionId.Text.Trim();

            // An empty or non-numeric id box leaves optionId at 0, and that 0 is what the service
            // receives.
            int optionId = 0;
            int.TryParse(optionIdStr, out optionId);

            SearchOptionCollection searchOptions = _searchCategoryService.GetSearchOptionsBySearchGroupIdSearchOptionNameOptionIdWithPaging(selectedSearchGroup.GuidedBrowseSearchGroup.SearchGroupId, optionName, optionId, fromRow, toRow);
            gvSearchOptionList.DataSource = searchOptions;
            gvSearchOptionList.DataBind();

            // The pager is built only when the service reports a total. Add all is hidden when the
            // group's selected count equals that total, e.g. 12 selected of 12; this compares
            // counts, not ids.
            if (searchOptions.TotalCount != null)
            {
                pagerOption.TotalRecords = searchOptions.TotalCount.Value;
                pagerOption.CreatePager();

                if (selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions.Count == searchOptions.TotalCount)
                {
                    lbtnAddAll.Visible = false;
                }
                else
                {
                    lbtnAddAll.Visible = true;
                }
            }
        }

        /// <summary>
        /// This method checks if a search option is already part of the group
        /// </summary>
        private bool IsNonExistingSearchOption(int optionId)
        {
            // Returns true when no entry in the group has this id. Each call scans the collection,
            // and row binding of the available grid calls it twice per row.
            GuidedBrowseSearchGroupInformation selectedSearchGroup = GuidedBrowseSearchGroups[SearchGroupIndex];
            GuidedBrowseSearchGroupSearchOption option = selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions.FirstOrDefault(a => a.SearchOptionId == optionId);

            if (option != null)
            {
                return false;
            }

            return true;
        }

        #region IDialogEvents

        /// <summary>
        /// Only reports success to the dialog host; the edits were already made on the group's
        /// collection by the other handlers.
        /// </summary>
        public override void OnSave()
        {
            OnDialogEvent(this, DialogEventResult.Success, string.Empty, true);
        }
        #endregion

        #region Events associated with the page
        protected void gvSelectedOptionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Rows are bound from the group's own entries, which hold only an id and sort order,
            // so each row fetches the option from the service to get its name.
            var searchOption = e.Row.DataItem as GuidedBrowseSearchGroupSearchOption;
            if (searchOption != null)
            {
                var searchOptionDB = _searchCategoryService.GetSearchOption(searchOption.SearchOptionId);

                var lId = e.Row.FindControl("lblId") as Label;
                if (lId != null)
                {
                    lId.Text = searchOptionDB.Id.ToString(CultureInfo.CurrentCulture);
                }

                var lName = e.Row.FindControl("lblName") as Label;
                if (lName != null)
                {
                    // Names over 30 characters are cut, e.g. a 45-character name shows its first
                    // 30 characters followed by "...".
                    if (searchOptionDB.Name.Length > 30)
                    {
                        lName.Text = searchOptionDB.Name.Substring(0, 30) + "...";
                    }
                    else
                    {
                        lName.Text = searchOptionDB.Name;
                    }
                }

                //Sort order
                var lbtnEditSearchOption = e.Row.FindControl("lbtnEditSearchOption") as LinkButton;
                // The row index lets gvSelectedOptionList_RowCommand find this row's sort-order
                // box.
                lbtnEditSearchOption.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);

                var txtSortOrder = e.Row.FindControl("txtSortOrder") as TextBox;
                if (txtSortOrder != null)
                {
                    txtSortOrder.Text = searchOption.SortOrder.ToString(CultureInfo.InvariantCulture);
                    // The box starts disabled; editSearchOption enables it, and
                    // btnApplyChanges_Click reads only enabled boxes.
                    txtSortOrder.Enabled = false;
                    txtSortOrder.CssClass = "dissabled";
                }

                var lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null)
                {
                    // RemoveAt uses this row index as the position in the collection, relying on
                    // the grid being bound in collection order.
                    lbtnRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        protected void gvSelectedOptionList_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteSearchOption")
            {
                var indx = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out indx))
                {
                    GuidedBrowseSearchGroupInformation selectedSearchGroup = GuidedBrowseSearchGroups[SearchGroupIndex];
                    selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions.RemoveAt(indx);
                }

                LoadSelectedSearchOptions();
            }
            else if (e.CommandName == "editSearchOption")
            {
                // Enabling the box changes only the control; the new sort order is applied when
                // btnApplyChanges_Click reads enabled boxes.
                int rowIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);

                var txtSortOrder = gvSelectedOptionList.Rows[rowIndex].FindControl("txtSortOrder") as TextBox;
                txtSortOrder.Enabled = true;
                txtSortOrder.CssClass = string.Empty;
            }
        }

        protected void gvSearchOptionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Rows here are service SearchOption objects, not group entries, so id and name come
            // directly from the data item.
            var searchOption = e.Row.DataItem as SearchOption;
            if (searchOption != null)
            {
                var lId = e.Row.FindControl("lblId") as Label;
                if (lId != null)
                {
                    lId.Text = searchOption.Id.ToString(CultureInfo.CurrentCulture);
                }

                var lName = e.Row.FindControl("lblName") as Label;
                if (lName != null)
                {
                    if (searchOption.Name.Length > 30)
                    {
                        lName.Text = searchOption.Name.Substring(0, 30) + "...";
                    }
                    else
                    {
                        lName.Text = searchOption.Name;
                    }
                }

                var chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                if (chkEnabled != null)
                {
                    chkEnabled.Checked = searchOption.Enabled;
                }

                //Sort order
                var txtSortOrder = e.Row.FindControl("txtSortOrder") as TextBox;
                // Options already in the group get no sort-order entry because they can't be added
                // again.
                if (txtSortOrder != null && !IsNonExistingSearchOption(searchOption.Id))
                {
                    txtSortOrder.Visible = false;
                }

                //Add button
                var lbtnAdd = e.Row.FindControl("lbtnAdd") as LinkButton;
                if (lbtnAdd != null)
                {
                    // Only options not yet in the group get a command argument; for the others the
                    // Add link is disabled.
                    if (IsNonExistingSearchOption(searchOption.Id))
                    {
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
                var indx = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out indx))
                {
                    // The command argument is the row index set in
                    // gvSearchOptionList_RowDataBound; the id comes from the label in cell 0 and
                    // the sort order from the textbox in cell 3.
                    var gvRow = gvSearchOptionList.Rows[indx];

                    var lblId = 0;
                    var msg = string.Empty;
                    var msgType = "ok";
                    if (int.TryParse(((Label)gvRow.Cells[0].FindControl("lblId")).Text, out lblId))
                    {
                        if (IsNonExistingSearchOption(lblId))
                        {
                            string sortorder = ((TextBox)gvRow.Cells[3].FindControl("txtSortOrder")).Text;
                            var sortoder = 0;
                            // A blank or non-numeric sort order is rejected instead of defaulting
                            // to 0.
                            if (int.TryParse(sortorder, out sortoder))
                            {
                                AddEditSearchOption(lblId, sortoder);
                                // Rebinding hides the sort-order box and disables Add for the
                                // option just added.
                                LoadSearchOptions();
                            }
                            else
                            {
                                msg = "Please enter a numeric value for sort order.";
                                msgType = "error";
                            }
                        }
                        else
                        {
                            msg = "The search option is already added.";
                            msgType = "error";
                        }
                    }
                    else
                    {
                        // This branch is reached when the row's id label holds no integer.
                        msg = "The selected search group does not have any options.";
                        msgType = "error";
                    }
                    // Runs on every path; on success the message is empty and the type stays "ok".
                    NotifyHelper.SetMessage(msg, msgType);
                }
            }
        }

        /// <summary>
        /// Adds a new enabled entry when the id is not yet in the group, otherwise updates only the
        /// existing entry's sort order.
        /// </summary>
        private void AddEditSearchOption(int optionId, int sortOrder)
        {
            GuidedBrowseSearchGroupInformation selectedSearchGroup = GuidedBrowseSearchGroups[SearchGroupIndex];

            if (IsNonExistingSearchOption(optionId))
            {
                var groupSearchOption = new GuidedBrowseSearchGroupSearchOption();
                groupSearchOption.SearchOptionId = optionId;
                groupSearchOption.SortOrder = sortOrder;
                groupSearchOption.Enabled = true;
                selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions.Add(groupSearchOption);
            }
            else
            {
                GuidedBrowseSearchGroupSearchOption selectedSearchOption = selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions.FirstOrDefault(s => s.SearchOptionId == optionId);
                if (selectedSearchOption != null)
                {
                    selectedSearchOption.SortOrder = sortOrder;
                }
            }
        }

        protected void btnAddOption_Click(object sender, EventArgs e)
        {
            divAddOptions.Visible = true;
            divSelectedOptions.Visible = false;

            LoadSearchOptions();
        }

        private void AddAllSearchOptions()
        {
            GuidedBrowseSearchGroupInformation selectedSearchGroup = GuidedBrowseSearchGroups[SearchGroupIndex];
            // Fetches every option of the group without paging, so Add all covers options on other
            // pages and outside the current filter.
            var allOptions = _searchCategoryService.GetSearchOptionsBySearchGroupId(selectedSearchGroup.GuidedBrowseSearchGroup.SearchGroupId);

            foreach (SearchOption option in allOptions)
            {
                if (IsNonExistingSearchOption(option.Id))
                {
                    // AddEditSearchOption checks again, so an id repeated in allOptions is added
                    // only once, because the earlier addition is then found.
                    AddEditSearchOption(option.Id, 0);
                }
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            divAddOptions.Visible = false;
            divSelectedOptions.Visible = true;

            LoadSelectedSearchOptions();
        }

        protected void pagerOption_PageIndexClick()
        {
            // Copies the pager's page into ViewState so LoadSearchOptions computes the matching
            // row range.
            PageIndex = pagerOption.CurrentPageNumber;
            LoadSearchOptions();
        }

        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            // A new filter returns to page 1, because the old page may lie past the end of the
            // filtered results.
            pagerOption.ResetCurrentPage();
            PageIndex = 1;
            LoadSearchOptions();
        }

        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            txtOptionName.Text = string.Empty;
            // Clearing both boxes makes LoadSearchOptions send an empty name and an id of 0.
            searchOptionId.Text = string.Empty;

            pagerOption.ResetCurrentPage();
            PageIndex = 1;
            LoadSearchOptions();
        }

        protected void lbtnAddAll_Click(object sender, EventArgs e)
        {
            divAddOptions.Visible = false;
            divSelectedOptions.Visible = true;

            AddAllSearchOptions();
            LoadSelectedSearchOptions();
        }

        protected void lbtnRemoveAll_Click(object sender, EventArgs e)
        {
            // Stays hidden afterward, because LoadSelectedSearchOptions shows it only when the
            // group has options.
            lbtnRemoveAll.Visible = false;

            GuidedBrowseSearchGroupInformation selectedSearchGroup = GuidedBrowseSearchGroups[SearchGroupIndex];
            selectedSearchGroup.GuidedBrowseSearchGroupSearchOptions.Clear();

            LoadSelectedSearchOptions();
        }

        /// <summary>
        /// Only rows whose sort-order box was enabled through editSearchOption are read. Their ids
        /// already exist in the group, so AddEditSearchOption takes its update branch.
        /// </summary>
        protected void btnApplyChanges_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            foreach (GridViewRow gvRow in gvSelectedOptionList.Rows)
            {
                var lblId = 0;
                if (int.TryParse(((Label)gvRow.Cells[0].FindControl("lblId")).Text, out lblId))
                {
                    var txtSortOrder = gvRow.FindControl("txtSortOrder") as TextBox;
                    if (txtSortOrder.Enabled)
                    {
                        string sortorder = ((TextBox)gvRow.Cells[3].FindControl("txtSortOrder")).Text;
                        var sortoder = 0;
                        if (int.TryParse(sortorder, out sortoder))
                        {
                            AddEditSearchOption(lblId, sortoder);
                            LoadSearchOptions();
                        }
                        else
                        {
                            // Messages are appended with no separator, so several failing rows run
                            // together in one string.
                            sb.Append("Please enter a numeric value for sort order for search option: " + lblId);
                        }
                    }
                }
            }

            // Success is reported only when no row failed. Rows that parsed were already applied,
            // so with one bad row out of three, two sort orders still change.
            if (string.IsNullOrEmpty(sb.ToString()))
            {
                NotifyHelper.SetMessage("Search options added successfully.", "ok");
                LoadSelectedSearchOptions();
            }
            else
            {
                NotifyHelper.SetMessage(sb.ToString(), "error");
            }
        }
        #endregion
    }
}
