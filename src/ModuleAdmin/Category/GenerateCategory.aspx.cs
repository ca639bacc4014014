using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class GenerateCategory : PageBase
    {
        /// <summary>
        /// A single service instance per page object, used by all three binding methods to read
        /// categories, browses, permutations and options.
        /// </summary>
        private readonly SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        /// <summary>
        /// The admin subsystem ID.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.SearchCategory;
            }
        }

        /// <summary>
        /// The admin operation ID.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Add;
            }
        }

        /// <summary>
        /// Handles the Init event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// Handles the Load event of the control.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding only on the first request means postbacks do not reset the user's choices;
            // later rebinding happens only through the selection-change handlers.
            if (!this.IsPostBack)
            {
                this.BindSearchCategories();
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the searchCategoryList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected void searchCategoryList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new search category invalidates both lower lists, so the browse binder rebuilds
            // the browse list and then the permutation list.
            BindFixedGuidedBrowses();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the fixedGuidedBrowseList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected void fixedGuidedBrowseList_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindFixedGuidedBrowsePermutations();
        }

        /// <summary>
        /// Binds the search categories.
        /// </summary>
        private void BindSearchCategories()
        {
            // Cleared first so repeated calls replace the items instead of appending to them.
            this.searchCategoryList.Items.Clear();

            var searchCategories = _searchCategoryService.GetSearchCategories(this.SiteId);

            if (searchCategories.Any())
            {
                this.searchCategoryList.DataTextField = "Name";
                this.searchCategoryList.DataValueField = "Id";
                this.searchCategoryList.DataSource = searchCategories.OrderBy(x => x.Name);
                this.searchCategoryList.DataBind();
                // After DataBind the alphabetically first category is the selected one, so the
                // cascade fills the lower lists for it straight away.
                this.BindFixedGuidedBrowses();
            }
            else
            {
                // The value "0" is what the browse binder parses and rejects by its positive-id
                // check.
                this.searchCategoryList.Items.Add(new ListItem("- None -", "0"));
            }
        }

        /// <summary>
        /// Binds the fixed guided browses.
        /// </summary>
        private void BindFixedGuidedBrowses()
        {
            // int.Parse throws on a non-numeric value; list values are always category ids or the
            // "0" placeholder.
            int selectedCategoryId = int.Parse(this.searchCategoryList.SelectedValue, CultureInfo.InvariantCulture);

            // For the placeholder 0 nothing is cleared, so the lower lists keep whatever they
            // held.
            if (selectedCategoryId > 0)
            {
                this.fixedGuidedBrowseList.Items.Clear();
                // The permutation list depends on the browse selection, so it is emptied here too.
                this.fixedGuidedBrowsePermutation.Items.Clear();

                FixedGuidedBrowseCollection fixedGuidedBrowses = new FixedGuidedBrowseCollection();

                foreach (FixedGuidedBrowse fixedGuidedBrowse in _searchCategoryService.GetFixedGuidedBrowsesByCategoryId(selectedCategoryId).ToList())
                {
                    // A browse is kept only when none of its fixed multiple-choice search groups
                    // uses a checkbox list. For example, groups [Dropdown, Checkbox] exclude the
                    // browse, and a browse with no groups at all is kept because Any on an empty
                    // set is false.
                    if (!_searchCategoryService.GetGuidedBrowseSearchGroupsByGuidedBrowseId(fixedGuidedBrowse.Id, GuidedBrowseType.FixedMulitpleChoice).Any(x => x.ListType == ListType.Checkbox))
                    {
                        fixedGuidedBrowses.Add(fixedGuidedBrowse);
                    }
                }

                if (fixedGuidedBrowses.Any())
                {
                    this.fixedGuidedBrowseList.DataTextField = "Name";
                    this.fixedGuidedBrowseList.DataValueField = "Id";
                    this.fixedGuidedBrowseList.DataSource = fixedGuidedBrowses.OrderBy(x => x.Name);
                    this.fixedGuidedBrowseList.DataBind();
                    this.BindFixedGuidedBrowsePermutations();
                }
                else
                {
                    this.fixedGuidedBrowseList.Items.Add(new ListItem("- None -", "0"));
                    // Both lower lists get the placeholder so the permutation list never shows
                    // entries from a previous category.
                    this.fixedGuidedBrowsePermutation.Items.Add(new ListItem("- None -", "0"));
                }
            }
        }

        /// <summary>
        /// Binds the fixed guided browse permutations.
        /// </summary>
        private void BindFixedGuidedBrowsePermutations()
        {
            int fixedGuidedBrowseId = int.Parse(this.fixedGuidedBrowseList.SelectedValue, CultureInfo.InvariantCulture);

            if (fixedGuidedBrowseId > 0)
            {
                this.fixedGuidedBrowsePermutation.Items.Clear();

                PrebuiltGuidedBrowseCollection prebuiltGuidedBrowses = new PrebuiltGuidedBrowseCollection();
                // Permutations with a null or empty AllSearchOptionIds are dropped before any
                // lookups.
                prebuiltGuidedBrowses.AddRange(_searchCategoryService.GetPrebuiltGuidedBrowsePermutations(GuidedBrowseType.FixedMulitpleChoice, fixedGuidedBrowseId).Where(x => string.IsNullOrEmpty(x.AllSearchOptionIds) == false));

                if (prebuiltGuidedBrowses.Any())
                {
                    Dictionary<string, string> permutations = new Dictionary<string, string>();

                    var fixedGuidedBrowseInformation = _searchCategoryService.GetFixedGuidedBrowseInformation(fixedGuidedBrowseId);

                    // Option ids from every permutation are gathered into one string so the search
                    // options are fetched in a single call and then matched per permutation in
                    // memory.
                    string optionIds = StringHelper.GetCommaSeparatedString(prebuiltGuidedBrowses, x => x.GuidedBrowseSearchOptions);
                    SearchOptionCollection searchOptions = _searchCategoryService.GetSearchOptions(optionIds);

                    foreach (PrebuiltGuidedBrowse prebuiltGuidedBrowse in prebuiltGuidedBrowses)
                    {
                        // RemoveEmptyEntries tolerates stray commas such as "5,,9"; a non-numeric
                        // entry makes int.Parse throw.
                        List<int> permutationOptionIds = prebuiltGuidedBrowse.GuidedBrowseSearchOptions.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                        SearchOptionCollection permutationOptions = new SearchOptionCollection();
                        // Ids the service returned no option for are silently left out of the
                        // title.
                        permutationOptions.AddRange(searchOptions.Where(s => permutationOptionIds.Contains(s.Id)));
                        string title = _searchCategoryService.BuildFixedGuidedBrowseLinkTitle(fixedGuidedBrowseInformation, permutationOptions, false);
                        // The key is rebuilt from the parsed ids and later split again by the
                        // generate handler. Dictionary.Add throws if two permutations produce the
                        // same id list.
                        permutations.Add(StringHelper.GetCommaSeparatedString(permutationOptionIds), title);
                    }

                    // Entries are shown sorted by title, and each item's value is its
                    // comma-separated option id list.
                    this.fixedGuidedBrowsePermutation.DataSource = permutations.OrderBy(x => x.Value);
                    this.fixedGuidedBrowsePermutation.DataTextField = "Value";
                    this.fixedGuidedBrowsePermutation.DataValueField = "Key";
                    this.fixedGuidedBrowsePermutation.DataBind();
                }
                else
                {
                    this.fixedGuidedBrowsePermutation.Items.Add(new ListItem("- None -", "0"));
                }
            }
        }

        /// <summary>
        /// Creates a disabled permutation category under the selected search category's parent
        /// classification or subject category, with one search option per id in the chosen
        /// permutation.
        /// </summary>
        protected void generate_Click(object sender, EventArgs e)
        {
            int categoryId;
            var categoryService = ServiceFactory.CreateService<CategoryService>();

            // A multi-id value such as "12,40" fails TryParse and proceeds, as does a single
            // positive id such as "7". Only the "0" placeholder, or a negative number, reaches the
            // invalid-permutation message.
            if (!int.TryParse(this.fixedGuidedBrowsePermutation.SelectedValue, out categoryId) || categoryId > 0)
            {
                var selectedCategoryId = int.Parse(this.searchCategoryList.SelectedValue, CultureInfo.InvariantCulture);
                var parentCategories = categoryService.GetParentCategories(selectedCategoryId);
                // With no classification parent, a fresh Category is used so the later Id check
                // can choose the branch lookup.
                var masterClassificationCategory = parentCategories.FirstOrDefault(x => x.Type == CategoryType.Classification) ?? new VerticalPlatform.Core.Data.Entities.Category();
                // Without a subject parent, the classification category, or its fallback, supplies
                // the subject id.
                var subjectCategory = parentCategories.FirstOrDefault(x => x.Type == CategoryType.SubjectCategory) ?? masterClassificationCategory;

                Nullable<int> masterClassificationBranchId = masterClassificationCategory?.Id;
                // The subject branch starts at 0 and changes only in the branch lookup below.
                Nullable<int> subjectCategoryBranchId = 0;

                // With no classification parent, both branch ids come from the category's branch
                // list, and either one becomes null when no branch of that type exists.
                if (masterClassificationCategory.Id == 0)
                {
                    var branchList = categoryService.GetParentCategoryBranchListForCategory(selectedCategoryId);
                    masterClassificationBranchId = branchList.FirstOrDefault(catBranch => catBranch.BranchType == CategoryBranchType.MasterClassificationBranch)?.CategoryId;
                    subjectCategoryBranchId = branchList.FirstOrDefault(catBranch => catBranch.BranchType == CategoryBranchType.SubjectCategoryBranch)?.CategoryId;
                }

                // This error is reached only through the branch lookup, because a found
                // classification parent leaves masterClassificationBranchId set.
                if (!masterClassificationBranchId.HasValue && !subjectCategoryBranchId.HasValue)
                {
                    NotifyHelper.SetMessage(string.Format("Category Id - {0} doesn't have any parent category.", selectedCategoryId), "error");
                }
                else
                {
                    // Null branch ids are passed as 0. Load runs before the new Category is
                    // assigned, and the fields set afterwards describe the category that Save will
                    // store.
                    CategoryInfoModel.Load(0, subjectCategory.Id, masterClassificationBranchId ?? 0, subjectCategoryBranchId ?? 0);

                    CategoryInfoModel.Category = new VerticalPlatform.Core.Data.Entities.Category();
                    CategoryInfoModel.Category.Name = this.fixedGuidedBrowsePermutation.SelectedItem.Text;
                    CategoryInfoModel.Category.AutoGenerated = true;
                    CategoryInfoModel.Category.Type = CategoryType.Permutation;
                    // The generated category starts disabled even though its branch below is
                    // enabled.
                    CategoryInfoModel.Category.Enabled = false;
                    CategoryInfoModel.Category.MatrixType = MatrixType.Classic;
                    CategoryInfoModel.Category.SiteId = this.SiteId;

                    CategoryInfoModel.CategoryBranch.Enabled = true;

                    // This split has no RemoveEmptyEntries because the value is a key the
                    // permutation binder built from parsed ids.
                    List<int> permutationOptionIds = this.fixedGuidedBrowsePermutation.SelectedValue.Split(',').Select(int.Parse).ToList();

                    foreach (int optionId in permutationOptionIds)
                    {
                        CategorySearchOption categorySearchOption = new CategorySearchOption();
                        categorySearchOption.SearchOptionId = optionId;
                        CategoryInfoModel.CategorySearchOptions.Add(categorySearchOption);
                    }

                    // The parameter records the selected search category id as the redirect target
                    // for the fixed guided browse.
                    CategoryParameter parameter = new CategoryParameter();
                    parameter.ParameterType = ParameterType.RedirectFixedGuidedBrowse;
                    parameter.ParameterValue = selectedCategoryId.ToString(CultureInfo.InvariantCulture);
                    CategoryInfoModel.Parameters.Add(parameter);

                    CategoryInfoModel.Save();

                    NotifyHelper.SetMessage("Category generated successfully.", "ok");

                    // The redirect reads Category.Id after Save, so it depends on Save having
                    // assigned the new id.
                    this.Response.Redirect(Navigation.GetCategoryTabPageUrl(subjectCategory.Id, CategoryInfoModel.Category.Id, masterClassificationBranchId ?? 0, subjectCategoryBranchId ?? 0));
                }
            }
            else
            {
                NotifyHelper.SetMessage("Invalid permutation.", "error");
            }
        }
    }
}
