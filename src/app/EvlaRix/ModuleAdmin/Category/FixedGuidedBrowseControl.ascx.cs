/*
 * Shows the fixed guided browses held in CategoryInfoModel.FixedGuidedBrowses as a repeater, with
 * a nested grid of search groups inside each item, and links each item to popups and command
 * buttons by its position in that list. On every load the add link is rebuilt and the repeater is
 * rebound. Item binding fills labels and checkboxes, binds the nested grid (renamed "gv_" plus the
 * item index), and lists the categories that embed the browse. The command handlers change the
 * shared list in memory and then rebind. Delete removes an entry unless option-category parameters
 * refer to it, rebuild sets a flag and saves through the search service, and the grid command
 * removes a search group. The grid reads its parent index back from its own ID, so list positions
 * are the keys that tie links, commands and the model together, and Validate rejects any browse
 * with more than one secondary alphabetical search group.
 */
namespace EvlaRix.ModuleAdmin.Category
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Collections.ParameterCollections;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Parameters;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;
    using VerticlePlatform.ElasticSearch.NEST.Helpers;

    /// <summary>
    /// Fixed guided browse control.
    /// </summary>
    public class FixedGuidedBrowseControl : ControlBase
    {
        /// <summary>
        /// Category service.
        /// </summary>
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        /// <summary>
        /// Search Category Service.
        /// </summary>
        private SearchCategoryService _searchService = ServiceFactory.CreateService<SearchCategoryService>();

        /// <summary>
        /// Add fixed guided browse.
        /// </summary>
        protected HyperLink addFixedGuidedBrowse;

        /// <summary>
        ///Guided browse repeater.
        /// </summary>
        protected Repeater guidedBrowse;

        /// <summary>
        /// Initialize Page.
        /// </summary>
        /// <param name="e">The related event args.</param>
        protected override void OnLoad(EventArgs e)
        {
            // The links are rebuilt and the repeater is rebound on every load, postbacks included.
            // The command handlers that change the list rebind again after their change.
            base.OnLoad(e);

            // Initiallize links.
            InitializeLinks();

            // Set Control Data.
            SetControlData();
        }

        /// <summary>
        /// Initialize links.
        /// </summary>
        private void InitializeLinks()
        {
            var parameters = new Dictionary<string, string>();
            // Each item's edit link opens this same popup with its repeater index. The value -1
            // here is an index that matches no existing item.
            parameters.Add("colIndx", "-1");
            this.addFixedGuidedBrowse.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddFixedGuidedBrowse, parameters);
        }

        /// <summary>
        /// Set control.
        /// </summary>
        private void SetControlData()
        {
            // The repeater is bound straight to the shared list, so repeater item indexes equal
            // list positions. The command handlers depend on this when they turn CommandArgument
            // back into a list index.
            this.guidedBrowse.DataSource = CategoryInfoModel.FixedGuidedBrowses;
            this.guidedBrowse.DataBind();
        }

        /// <summary>
        /// Event to add custom information to repeater control.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">The related event arguments.</param>
        protected void rptGuidedBrowse_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only items that carry a FixedGuidedBrowseInformation are filled. Header, footer and
            // separator items have no data item and fall through this check.
            FixedGuidedBrowseInformation fixedGuidedBrowse = e.Item.DataItem as FixedGuidedBrowseInformation;

            if (fixedGuidedBrowse != null)
            {
                FixedGuidedBrowse fixedGuidedBrowseObject = fixedGuidedBrowse.FixedGuidedBrowse;

                // Each template control is found by ID and filled only when the lookup returns it,
                // so a template without that control leaves the field unset.
                Label id = e.Item.FindControl("fgbId") as Label;
                if (id != null)
                {
                    id.Text = fixedGuidedBrowseObject.Id.ToString(CultureInfo.InvariantCulture);
                }

                Label name = e.Item.FindControl("name") as Label;
                if (name != null)
                {
                    name.Text = fixedGuidedBrowseObject.Name;
                }

                Label prefix = e.Item.FindControl("prefix") as Label;
                if (prefix != null)
                {
                    prefix.Text = fixedGuidedBrowseObject.Prefix;
                }

                Label suffix = e.Item.FindControl("suffix") as Label;
                if (suffix != null)
                {
                    suffix.Text = fixedGuidedBrowseObject.Suffix;
                }

                Label namingRule = e.Item.FindControl("namingRule") as Label;
                if (namingRule != null)
                {
                    namingRule.Text = fixedGuidedBrowseObject.NamingRule;
                }

                Label segmentSize = e.Item.FindControl("segmentSize") as Label;
                // SegmentSize can be null, and then the label keeps whatever text the template
                // gives it.
                if (segmentSize != null && fixedGuidedBrowseObject.SegmentSize != null)
                {
                    segmentSize.Text = fixedGuidedBrowseObject.SegmentSize.ToString();
                }

                CheckBox isDynamic = e.Item.FindControl("isDynamic") as CheckBox;
                if (isDynamic != null)
                {
                    isDynamic.Checked = fixedGuidedBrowseObject.IsDynamic;
                }

                CheckBox includeInSiteMap = e.Item.FindControl("includeInSitemap") as CheckBox;
                if (includeInSiteMap != null)
                {
                    includeInSiteMap.Checked = fixedGuidedBrowseObject.IncludeInSitemap;
                }

                GridView searchGroup = e.Item.FindControl("searchGroup") as GridView;
                // This index is the one key used by the settings, edit, delete, rebuild and
                // add-search-group links of this item. It equals the entry's position in
                // FixedGuidedBrowses because the repeater is bound directly to that list.
                string columnIndex = e.Item.ItemIndex.ToString(CultureInfo.InvariantCulture);

                if (searchGroup != null)
                {
                    // Renaming the grid puts the parent index into its ID, so
                    // gvSearchGroup_RowDataBound can read it back from the sender. For example,
                    // the third item gets the grid ID "gv_2".
                    searchGroup.ID = "gv_" + columnIndex;
                    searchGroup.DataSource = fixedGuidedBrowse.GuidedBrowseSearchGroups;
                    searchGroup.DataBind();
                }

                // guidedBrowseSetting.
                HyperLink fixedGuidedBrowseSetting = e.Item.FindControl("guidedBrowseSetting") as HyperLink;
                if (fixedGuidedBrowseSetting != null)
                {
                    var urlQueryParameters = new Dictionary<string, string>();
                    urlQueryParameters.Add("colIndx", columnIndex);
                    fixedGuidedBrowseSetting.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.FixedGuidedBrowseSetting, urlQueryParameters);
                }

                // Delete fixed guied browse.
                LinkButton deleteFixedGuidedBrowseList = e.Item.FindControl("delete") as LinkButton;
                if (deleteFixedGuidedBrowseList != null)
                {
                    // rptGuidedBrowse_ItemCommand converts this index back to an int and uses it
                    // to index FixedGuidedBrowses.
                    deleteFixedGuidedBrowseList.CommandArgument = columnIndex;
                }

                // Edit Fixed Guider Browse.
                HyperLink editFixedGuidedBrowse = e.Item.FindControl("edit") as HyperLink;
                if (editFixedGuidedBrowse != null)
                {
                    var urlQueryParameters = new Dictionary<string, string>();
                    urlQueryParameters.Add("colIndx", columnIndex);
                    editFixedGuidedBrowse.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddFixedGuidedBrowse, urlQueryParameters);
                }

                // Rebuild options list.
                LinkButton rebuildOptions = e.Item.FindControl("rebuild") as LinkButton;
                // Rebuild is offered only for a browse that is not dynamic and whose
                // BuildOptionList flag is still false. After a rebuild command sets the flag, the
                // rebind hides the button for that item.
                if (rebuildOptions != null && !fixedGuidedBrowseObject.IsDynamic && !fixedGuidedBrowseObject.BuildOptionList)
                {
                    rebuildOptions.CommandArgument = columnIndex;
                }
                else
                {
                    rebuildOptions.Visible = false;
                }

                // Add search group.
                HyperLink addSearchGroup = e.Item.FindControl("lnkAddSearchGroup") as HyperLink;
                if (addSearchGroup != null)
                {
                    var urlQueryParameters = new Dictionary<string, string>();
                    urlQueryParameters.Add("colIndx", columnIndex);
                    // A child index of -1 with the real column index points at no existing search
                    // group, while the grid's edit links pass a real row index. The gbtype value
                    // is the Rule display type cast to int.
                    urlQueryParameters.Add("chiIndx", "-1");
                    urlQueryParameters.Add("gbtype", ((int)CategoryDisplayType.Rule).ToString(CultureInfo.InvariantCulture));
                    addSearchGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowseSearchGroup, urlQueryParameters);
                }

                Label secondaryNamingRule = e.Item.FindControl("secondaryNamingRule") as Label;
                secondaryNamingRule.Text = fixedGuidedBrowseObject.SecondaryNamingRule;

                CheckBox excludePrimaryOptions = e.Item.FindControl("excludePrimaryOptions") as CheckBox;
                excludePrimaryOptions.Checked = fixedGuidedBrowseObject.ExcludePrimaryOptions;

                //// Collections Embedded Categories. 
                CategoryParameterCollection embeddedCategories = _categoryService.GetCategoryParameters(ParameterType.OptionCategory, fixedGuidedBrowseObject.Id.ToString(CultureInfo.InvariantCulture), CategoryInfoModel.Category.SiteId);
                PlaceHolder plhEmbeddedCategories = e.Item.FindControl("embeddedCategories") as PlaceHolder;
                foreach (CategoryParameter embeddedCategory in embeddedCategories)
                {
                    // GetCategory is called once per embedded category. The link opens that
                    // category's page on the option categories tab.
                    Category category = _categoryService.GetCategory(embeddedCategory.CategoryId);
                    HyperLink hlEmbeddedCategory = new HyperLink
                    {
                        Text = category.Name,
                        NavigateUrl = Navigation.GetCategoryTabPageUrlWithTab(0, category.Id, 0, 0, (int)TabCode.OptionCategories)
                    };

                    plhEmbeddedCategories.Controls.Add(hlEmbeddedCategory);
                    // A line break follows every link, which leaves one break too many after the
                    // last link.
                    plhEmbeddedCategories.Controls.Add(new LiteralControl("<br />"));
                }

                // Removing the last control drops that trailing break. For example, two categories
                // add four controls and three remain; with no categories the placeholder is empty
                // and nothing is removed.
                if (plhEmbeddedCategories.Controls.Count > 0)
                {
                    plhEmbeddedCategories.Controls.RemoveAt(plhEmbeddedCategories.Controls.Count - 1);
                }
            }
        }

        /// <summary>
        /// Event to process repeater control command.
        /// </summary>
        /// <param name="source">The object that raised this event.</param>
        /// <param name="e">The related event arguments.</param>
        protected void rptGuidedBrowse_ItemCommand(object source, CommandEventArgs e)
        {
            // CommandArgument holds the repeater item index set during item binding. Both commands
            // use it directly as an index into FixedGuidedBrowses.
            int arrayIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
            var fixedGuidedBrowseInformation = CategoryInfoModel.FixedGuidedBrowses[arrayIndex];

            // Delete Command.
            if (e.CommandName == "DeleteFixedGuidedBrowse")
            {
                bool canDelete = true;

                // Check if fixed guided browse is embedded.
                if (fixedGuidedBrowseInformation.FixedGuidedBrowse.Id > 0)
                {
                    var categoryParams = _categoryService.GetCategoryParameters(ParameterType.OptionCategory, fixedGuidedBrowseInformation.FixedGuidedBrowse.Id.ToString(CultureInfo.InvariantCulture), AdminContext.Current.Site.Id);
                    // A single referencing option-category parameter is enough to block the
                    // delete. The list is then left unchanged and only a warning is shown.
                    if (categoryParams.Count > 0)
                    {
                        canDelete = false;
                    }
                }

                if (canDelete)
                {
                    // The entry is removed only from the in-memory list, and every later entry
                    // shifts down one place. Rebinding rebuilds all index-based links and command
                    // arguments so they match the new positions.
                    CategoryInfoModel.FixedGuidedBrowses.RemoveAt(arrayIndex);
                    NotifyHelper.SetMessage("Fixed guided browse removed successfully.", "ok");
                    this.SetControlData();
                }
                else
                {
                    NotifyHelper.SetMessage("Fixed guided browse is associated to one or more categories. Fixed guided browse delete failed.", "warning");
                }
            }

            // Rebuild command.
            else if (e.CommandName == "RebuildFixedGuidedBrowse")
            {
                // The flag is set on the shared entry and then saved through the search service.
                // On the rebind that follows, BuildOptionList is true and the rebuild button for
                // this item is hidden.
                fixedGuidedBrowseInformation.FixedGuidedBrowse.BuildOptionList = true;
                _searchService.SaveFixedGuidedBrowse(fixedGuidedBrowseInformation.FixedGuidedBrowse);
                SetControlData();
            }
        }

        /// <summary>
        /// Event to add custom information to repeater control.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">The related event arguments.</param>
        protected void gvSearchGroup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // This check skips header and footer rows the same way the repeater handler skips
            // items without data.
            GuidedBrowseSearchGroupInformation guidedBrowseSearchGroup = e.Row.DataItem as GuidedBrowseSearchGroupInformation;
            if (guidedBrowseSearchGroup != null)
            {
                GuidedBrowseSearchGroup guidedBrowseSearchGroupObject = guidedBrowseSearchGroup.GuidedBrowseSearchGroup;

                Label id = e.Row.FindControl("searchGroupId") as Label;
                if (id != null)
                {
                    id.Text = guidedBrowseSearchGroupObject.SearchGroupId.ToString(CultureInfo.InvariantCulture);
                }

                Label searchGroupName = e.Row.FindControl("groupName") as Label;
                if (searchGroupName != null)
                {
                    searchGroupName.Text = guidedBrowseSearchGroupObject.Name;
                }

                Label searchGroupDescription = e.Row.FindControl("groupDescription") as Label;
                if (searchGroupDescription != null)
                {
                    searchGroupDescription.Text = guidedBrowseSearchGroupObject.Description;
                }

                Label searchGroupPrefix = e.Row.FindControl("groupPrefix") as Label;
                if (searchGroupPrefix != null)
                {
                    searchGroupPrefix.Text = guidedBrowseSearchGroupObject.Prefix;
                }

                Label searchGroupSuffix = e.Row.FindControl("groupSuffix") as Label;
                if (searchGroupSuffix != null)
                {
                    searchGroupSuffix.Text = guidedBrowseSearchGroupObject.Suffix;
                }

                Label searchGroupSortOrder = e.Row.FindControl("groupSortOrder") as Label;
                if (searchGroupSortOrder != null)
                {
                    searchGroupSortOrder.Text = guidedBrowseSearchGroupObject.SortOrder.ToString(CultureInfo.InvariantCulture);
                }

                CheckBox includeAllOptions = e.Row.FindControl("includeAll") as CheckBox;
                if (includeAllOptions != null)
                {
                    includeAllOptions.Checked = guidedBrowseSearchGroupObject.IncludeAllOptions;
                }

                Label searchGroupDisplay = e.Row.FindControl("listType") as Label;
                if (searchGroupDisplay != null)
                {
                    searchGroupDisplay.Text = SearchHelper.GetSearchGroupDisplayMethod(guidedBrowseSearchGroupObject.ListType);
                }

                Label searchGroupNavigationType = e.Row.FindControl("navigationType") as Label;
                if (searchGroupNavigationType != null)
                {
                    searchGroupNavigationType.Text = SearchHelper.GetSearchGroupNavigationLevel(guidedBrowseSearchGroupObject.NavigationLevel);
                }

                // Parent Column Index.
                GridView grvSearchGroup = sender as GridView;
                // The column index falls back to -1 when the grid's ID has no underscore.
                // Otherwise it takes the text after the first underscore, so "gv_3" gives "3".
                string columnIndex = "-1";
                // The row index is the search group's position within its parent's
                // GuidedBrowseSearchGroups list, because the grid is bound to that list.
                string rowIndex = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);

                if (grvSearchGroup.ID.Contains('_'))
                {
                    columnIndex = grvSearchGroup.ID.Split('_')[1];
                }

                // Add global options.
                HyperLink addSearchGroupOptions = e.Row.FindControl("searchOptions") as HyperLink;
                if (addSearchGroupOptions != null)
                {
                    // When a group includes all options, its options link is disabled and gets no
                    // URL.
                    if (guidedBrowseSearchGroupObject.IncludeAllOptions)
                    {
                        addSearchGroupOptions.Enabled = false;
                    }
                    else
                    {
                        var parameters = new Dictionary<string, string>();
                        parameters.Add("colIndx", columnIndex);
                        parameters.Add("chiIndx", rowIndex);
                        parameters.Add("gbtype", ((int)CategoryDisplayType.Rule).ToString(CultureInfo.InvariantCulture));
                        addSearchGroupOptions.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowseSearchGroupOptions, parameters);
                    }
                }

                // Delete search group.
                LinkButton deleteSearchGroup = e.Row.FindControl("remove") as LinkButton;
                if (deleteSearchGroup != null)
                {
                    // Both indexes are packed into one argument, so column 1 and row 4 give "1_4".
                    // gvSearchGroup_RowCommand splits the argument on the underscore to find the
                    // entry again.
                    deleteSearchGroup.CommandArgument = columnIndex + "_" + rowIndex;
                }

                // Edit global navigation group.
                HyperLink editSearchGroup = e.Row.FindControl("edit") as HyperLink;
                if (editSearchGroup != null)
                {
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("colIndx", columnIndex);
                    parameters.Add("chiIndx", rowIndex);
                    parameters.Add("gbtype", ((int)CategoryDisplayType.Rule).ToString(CultureInfo.InvariantCulture));
                    // This opens the same popup as the repeater's add-search-group link, but with
                    // the real row index in chiIndx instead of -1.
                    editSearchGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowseSearchGroup, parameters);
                }
            }
        }

        /// <summary>
        /// Event to process repeater control command.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">The related event arguments.</param>
        protected void gvSearchGroup_RowCommand(object sender, CommandEventArgs e)
        {
            // Remove Search Group.
            if (e.CommandName == "DeleteSearchGroup")
            {
                int parentRow = 0;
                int rowIndex = 0;
                string[] dataArguments = e.CommandArgument.ToString().Split('_');
                // A group is removed only when both parts parse as integers. For "1_4", the fifth
                // search group of the second browse is removed. If parsing fails, nothing is
                // removed but the grid is still rebound.
                if (int.TryParse(dataArguments[0], out parentRow) && int.TryParse(dataArguments[1], out rowIndex))
                {
                    CategoryInfoModel.FixedGuidedBrowses[parentRow].GuidedBrowseSearchGroups.RemoveAt(rowIndex);
                }

                // Rebinding renumbers the remaining rows, so the delete arguments and popup links
                // of later groups match their new positions.
                SetControlData();
            }
        }

        /// <summary>
        /// Validates the Category page controls.
        /// </summary>
        /// <returns>true if valid; otherwise it returns false.</returns>
        public override bool Validate()
        {
            // The loop keeps going after a failure, so every offending browse adds its own warning
            // instead of only the first one.
            var validated = true;

            foreach (FixedGuidedBrowseInformation fixedGuidedBrowse in CategoryInfoModel.FixedGuidedBrowses)
            {
                // A group counts only when it is both secondary-level navigation and an
                // alphabetical list. Two such groups in one browse fail validation, while one
                // primary alphabetical group plus one secondary alphabetical group passes.
                var alphabeticalIndexGroups = fixedGuidedBrowse.GuidedBrowseSearchGroups.Where(gb => gb.GuidedBrowseSearchGroup.NavigationLevel == NavigationLevel.Secondary && gb.GuidedBrowseSearchGroup.ListType == ListType.Alphabetical).ToList();

                if (alphabeticalIndexGroups.Count > 1)
                {
                    validated = false;

                    NotifyHelper.SetMessage("Can not set multiple secondary level navigation groups for 'Alphabetical" + " Index'.", "warning");
                }
            }

            // Validation passes only when no browse has more than one matching group.
            return validated;
        }
    }
}
