/*
 * Lets an admin choose a search category and one of its fixed guided browses. It then lists that
 * browse's prebuilt link permutations in a grid, where each link can be placed in a product
 * directory column at a numbered position. On the first request the category list, the browse list
 * and the grid are filled in that order, each step reading the selected value left by the step
 * before. The two change handlers rerun the later steps on postback, and an "fgbid" query value
 * preselects and locks both lists. OnSave writes the grid back into
 * CategoryInfoModel.ProductDirectoryMapping, keyed by browse id, with link ids stored using
 * hyphens instead of the commas shown in the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Category
{
    public class FixedGuidedBrowseProductDirectorySettings : DialogBase
    {
        #region instance variables

        protected DropDownList fixedGuidedBrowseCategoryList;
        protected DropDownList fixedGuidedBrowseList;
        protected GridView embedInProductDirectorySettings;

        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        #endregion

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling runs only on the first request; on postbacks the lists keep their posted
            // selections and the change handlers do the reloading.
            if (!this.Page.IsPostBack)
            {
                // The order matters: LoadFixedGuidedBrowses reads the selected category, and
                // LoadProductDirectoryMappings reads the selected browse.
                this.LoadSearchCategories();
                this.LoadFixedGuidedBrowses();
                this.LoadProductDirectoryMappings();
            }
        }

        #endregion Events

        #region Private Methods

        private void LoadSearchCategories()
        {
            // Categories are added only when the category being edited exists and is not a search
            // category itself; otherwise no items are added here.
            if (CategoryInfoModel.Category != null && !CategoryInfoModel.Category.IsSearchCategory)
            {
                var categories = _categoryService.GetCategoriesBySiteId(AdminContext.Current.Site.Id);
                // Only search categories are offered, sorted by name, so with nothing selected the
                // list's SelectedValue falls to the alphabetically first one.
                foreach (var category in categories.Where(c => c.IsSearchCategory).OrderBy(x => x.Name))
                {
                    this.fixedGuidedBrowseCategoryList.Items.Add(new ListItem(category.Name, category.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            // See if we're trying to edit a fixed guided browse
            var strId = this.Request.QueryString["fgbid"];
            int id;
            if (!string.IsNullOrEmpty(strId) && Int32.TryParse(strId, out id))
            {
                var fixedGuidedBrowse = _searchCategoryService.GetFixedGuidedBrowse(id);
                if (fixedGuidedBrowse != null)
                {
                    // Disabling the list keeps the edited browse's category from being changed.
                    this.fixedGuidedBrowseCategoryList.SelectedValue = fixedGuidedBrowse.CategoryId.ToString();
                    this.fixedGuidedBrowseCategoryList.Enabled = false;
                }
            }
        }

        private void LoadFixedGuidedBrowses()
        {
            int categoryId;
            // When no category value parses, the browse list is left as it was and categoryId
            // stays 0, so the fgbid check below matches only a browse whose CategoryId is 0.
            if (int.TryParse(this.fixedGuidedBrowseCategoryList.SelectedValue, out categoryId))
            {
                this.fixedGuidedBrowseList.Items.Clear();
                // The "None" item has an empty value, which fails TryParse in
                // LoadProductDirectoryMappings and so binds the grid to an empty list.
                this.fixedGuidedBrowseList.Items.Add(new ListItem("None", string.Empty));

                var fixedGuidedBrowses = _searchCategoryService.GetFixedGuidedBrowsesByCategoryId(categoryId);

                foreach (var fixedGuidedBrowse in fixedGuidedBrowses)
                {
                    this.fixedGuidedBrowseList.Items.Add(new ListItem(fixedGuidedBrowse.Name.ToString(), fixedGuidedBrowse.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            // See if we're trying to edit a fixed guided browse
            var strId = this.Request.QueryString["fgbid"];
            int id;
            if (!string.IsNullOrEmpty(strId) && Int32.TryParse(strId, out id))
            {
                var fixedGuidedBrowse = _searchCategoryService.GetFixedGuidedBrowse(id);
                // The browse is preselected only when it belongs to the currently selected
                // category.
                if (fixedGuidedBrowse != null && fixedGuidedBrowse.CategoryId == categoryId)
                {
                    this.fixedGuidedBrowseList.SelectedValue = fixedGuidedBrowse.Id.ToString();
                    this.fixedGuidedBrowseList.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Rows are built only for an enabled, prebuilt browse whose first primary search group
        /// uses ListType.OnMultipleChecked; every other case binds an empty list, which clears any
        /// earlier rows.
        /// </summary>
        private void LoadProductDirectoryMappings()
        {
            List<FixedGuidedBrowseProductDirectorySetting> mappings = new List<FixedGuidedBrowseProductDirectorySetting>();

            int id;
            if (int.TryParse(this.fixedGuidedBrowseList.SelectedValue, out id))
            {
                var fixedGuidedBrowse = _searchCategoryService.GetFixedGuidedBrowse(id);
                if (fixedGuidedBrowse != null && fixedGuidedBrowse.Enabled && fixedGuidedBrowse.Prebuilt)
                {
                    var info = _searchCategoryService.GetFixedGuidedBrowseInformation(fixedGuidedBrowse.Id);
                    if (info.PrimarySearchGroups.Count > 0)
                    {
                        // Only the first primary search group's list type decides whether rows are
                        // built.
                        ListType listType = info.PrimarySearchGroups[0].GuidedBrowseSearchGroup.ListType;
                        if (listType == ListType.OnMultipleChecked)
                        {
                            this.GenerateFixedGuidedBrowseLinks(info, mappings);

                            // Add old values
                            if (CategoryInfoModel.ProductDirectoryMapping != null
                                && CategoryInfoModel.ProductDirectoryMapping.ContainsKey(id))
                            {
                                foreach (FixedGuidedBrowseProductDirectorySetting setting in mappings)
                                {
                                    // Stored ids use hyphens and generated ids use commas, so a
                                    // saved "3-7-12" becomes "3,7,12" to match a row; a match
                                    // overrides the default column and placement.
                                    FixedGuidedBrowseProductDirectorySetting mapping = CategoryInfoModel.ProductDirectoryMapping[id].Where(x => x.Id.Replace('-', ',') == setting.Id).FirstOrDefault();
                                    if (mapping != null)
                                    {
                                        setting.Column = mapping.Column;
                                        setting.Index = mapping.Index;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            this.embedInProductDirectorySettings.DataSource = mappings;
            this.embedInProductDirectorySettings.DataBind();
        }

        private void GenerateFixedGuidedBrowseLinks(FixedGuidedBrowseInformation fixedGuidedBrowseInfo, List<FixedGuidedBrowseProductDirectorySetting> productDirectoryMappings)
        {
            // Each permutation id is a comma-separated list of option ids.
            List<string> permutationIds = this._searchCategoryService.GetFixedGuidedBrowsePermutations(fixedGuidedBrowseInfo.PrimarySearchGroups.ToList());

            foreach (string permutationId in permutationIds)
            {
                // Check if there exists a search page that matches the primary options
                var options = StringHelper.GetIntegerListFromCommaSeparatedList(permutationId);
                // Sorting gives each set of options a single id: "12,3,7" and "7,3,12" both become
                // "3,7,12", which keeps lookups against saved mappings consistent.
                options.Sort();

                string primaryOptionsString = StringHelper.GetCommaSeparatedString(options);

                var searchPages = this._searchCategoryService.GetValidPrebuiltFixedGuidedBrowsesWithOptions(GuidedBrowseType.FixedGuidedBrowse, fixedGuidedBrowseInfo.FixedGuidedBrowse.Id, options);
                // A permutation with no valid prebuilt search page gets no row.
                if (searchPages.Count > 0)
                {
                    var searchOptions = this._searchCategoryService.GetSearchOptions(primaryOptionsString);
                    string title = this._searchCategoryService.BuildFixedGuidedBrowseLinkTitle(fixedGuidedBrowseInfo, searchOptions, true);

                    // New rows default to column 1 with no placement, so their placement box
                    // starts empty.
                    FixedGuidedBrowseProductDirectorySetting setting = new FixedGuidedBrowseProductDirectorySetting()
                    {
                        Id = primaryOptionsString,
                        Title = title,
                        Column = 1,
                        Index = null
                    };
                    productDirectoryMappings.Add(setting);
                }
            }
        }
        #endregion

        #region SelectedIndexChanged

        protected void fixedGuidedBrowseCategoryListSelectedIndexChanged(object sender, EventArgs e)
        {
            this.LoadFixedGuidedBrowses();
        }

        protected void fixedGuidedBrowseListSelectedIndexChanged(object sender, EventArgs e)
        {
            this.LoadProductDirectoryMappings();
        }

        #endregion SelectedIndexChanged

        #region Protected Methods

        /// <summary>
        /// Copies each data row's setting into its controls. The hidden field carries the
        /// comma-separated link id back to OnSave, and the column list is given its two items on
        /// every bind before the saved column is selected.
        /// </summary>
        protected void embedInProductDirectorySettingsRowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                FixedGuidedBrowseProductDirectorySetting productDirectorySetting = e.Row.DataItem as FixedGuidedBrowseProductDirectorySetting;
                HiddenField fixedGuidedBrowseLinkId = e.Row.FindControl("fixedGuidedBrowseLinkId") as HiddenField;
                fixedGuidedBrowseLinkId.Value = productDirectorySetting.Id;

                Label fixedGuidedBrowseLink = e.Row.FindControl("fixedGuidedBrowseLink") as Label;
                fixedGuidedBrowseLink.Text = productDirectorySetting.Title;

                DropDownList productDirectoryColumn = e.Row.FindControl("productDirectoryColumn") as DropDownList;
                productDirectoryColumn.Items.Add(new ListItem("Column 1", "1"));
                productDirectoryColumn.Items.Add(new ListItem("Column 2", "2"));
                // The saved column is expected to be 1 or 2, the only values added just above.
                productDirectoryColumn.SelectedValue = productDirectorySetting.Column.ToString(CultureInfo.InvariantCulture);
                TextBox productDirectoryPlacement = e.Row.FindControl("productDirectoryPlacement") as TextBox;
                if (productDirectorySetting.Index.HasValue)
                {
                    productDirectoryPlacement.Text = productDirectorySetting.Index.Value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        #endregion

        #region DialogBase Overrides

        /// <summary>
        /// Acts only when a browse is selected; with "None" nothing changes but success is still
        /// reported. It creates the collection, the mapping dictionary and the browse's key when
        /// they are missing. Each row with placement text then creates or updates a setting, and
        /// each row with an empty box removes one.
        /// </summary>
        public override void OnSave()
        {
            // First, grab the necessary items
            int id;
            if (int.TryParse(this.fixedGuidedBrowseList.SelectedValue, out id))
            {
                var fixedGuidedBrowse = _searchCategoryService.GetFixedGuidedBrowse(id);

                // Check if category fixed guided browse exists yet
                if (CategoryInfoModel.FixedGuidedBrowseCollection == null)
                {
                    CategoryInfoModel.FixedGuidedBrowseCollection = new FixedGuidedBrowseCollection();
                }

                // Check if fixed guided browse mappings exist yet
                if (CategoryInfoModel.ProductDirectoryMapping == null)
                {
                    CategoryInfoModel.ProductDirectoryMapping = new Dictionary<int, List<FixedGuidedBrowseProductDirectorySetting>>();
                }

                // Make sure the fixed guided browse is in the info
                if (!CategoryInfoModel.FixedGuidedBrowseCollection.Any(x => x.Id == fixedGuidedBrowse.Id))
                {
                    CategoryInfoModel.FixedGuidedBrowseCollection.Add(fixedGuidedBrowse);
                }

                // Add a key for the fixed guided browse
                if (!CategoryInfoModel.ProductDirectoryMapping.ContainsKey(fixedGuidedBrowse.Id))
                {
                    CategoryInfoModel.ProductDirectoryMapping.Add(fixedGuidedBrowse.Id, new List<FixedGuidedBrowseProductDirectorySetting>());
                }

                // Get the container
                List<FixedGuidedBrowseProductDirectorySetting> mapping = CategoryInfoModel.ProductDirectoryMapping[fixedGuidedBrowse.Id];

                // Update the gridview
                foreach (GridViewRow row in this.embedInProductDirectorySettings.Rows)
                {
                    if (row.RowType == DataControlRowType.DataRow)
                    {
                        HiddenField fixedGuidedBrowseLinkId = row.FindControl("fixedGuidedBrowseLinkId") as HiddenField;
                        DropDownList productDirectoryColumn = row.FindControl("productDirectoryColumn") as DropDownList;
                        TextBox productDirectoryPlacement = row.FindControl("productDirectoryPlacement") as TextBox;

                        // Grid ids use commas while stored ids use hyphens: "3,7,12" is looked up
                        // as "3-7-12".
                        var setting = mapping.Where(x => x.Id == fixedGuidedBrowseLinkId.Value.Replace(',', '-')).FirstOrDefault();

                        if (!string.IsNullOrEmpty(productDirectoryPlacement.Text))
                        {
                            if (setting == null)
                            {
                                setting = new FixedGuidedBrowseProductDirectorySetting();
                                setting.Id = fixedGuidedBrowseLinkId.Value.Replace(',', '-');
                                mapping.Add(setting);
                            }

                            setting.Column = Convert.ToInt32(productDirectoryColumn.SelectedValue);
                            // The placement text is parsed with Convert.ToInt32, which throws on
                            // text that is not a whole number.
                            setting.Index = Convert.ToInt32(productDirectoryPlacement.Text);
                        }
                        else
                        {
                            // When no setting was stored for the row, setting is null and
                            // List.Remove returns false, so nothing changes.
                            mapping.Remove(setting);
                        }
                    }
                }

                // A browse with no placed links keeps no mapping key, though it stays in
                // FixedGuidedBrowseCollection.
                if (mapping.Count == 0)
                {
                    CategoryInfoModel.ProductDirectoryMapping.Remove(fixedGuidedBrowse.Id);
                }
            }

            this.OnDialogEvent(this, DialogEventResult.OK, "Settings added successfully", true);
        }

        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        #endregion

        #region Members

        public override string Title
        {
            get { return "Fixed Guided Browse Settings"; }
        }
        #endregion Members
    }
}
