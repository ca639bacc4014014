/*
 * Edits which search options count as children of one option, the one named by the "soid" query
 * value. On first load it fills a drop-down of candidate options from the same search group, a
 * list box of the option's current children, and the add and delete buttons according to the
 * admin's rights. The add and delete handlers change only the list box, which postbacks carry in
 * view state. OnSave writes the list box back as a comma-separated id string in the option's
 * "SearchOption.Children" content parameter.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Helpers;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Search
{
    /// <summary>
    /// Stores search option settings
    /// </summary>
    public partial class SearchOptionSettings : DialogBase
    {
        /// <summary>
        /// One service instance per control instance, shared by the loaders, the SearchOption
        /// property and OnSave.
        /// </summary>
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();

        #region Properties

        /// <summary>
        /// Nothing is cached, so each read parses the query string again and calls GetSearchOption
        /// again. A missing or non-numeric "soid" becomes id 0.
        /// </summary>
        public SearchOption SearchOption
        {
            get
            {
                string strSearchOptionId = Request.QueryString["soid"];
                int searchOptionId = 0;
                int.TryParse(strSearchOptionId, out searchOptionId);

                return _searchCategoryService.GetSearchOption(searchOptionId);
            }
        }

        #endregion

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs on the first request only. On postbacks the drop-down, the list box and the
            // button states come back from view state, so unsaved add and delete edits survive
            // until OnSave.
            if (!IsPostBack)
            {
                LoadChildOptions();
                InitializeOptionMappingButtons();
                LoadSearchOptionMappings();
            }
        }

        #endregion

        #region

        /// <summary>
        /// Fills the drop-down with options that may still become children. It leaves out the
        /// option being edited and any group option already linked to another option in the group,
        /// whether as a parent or as a child.
        /// </summary>
        private void LoadChildOptions()
        {
            SearchOptionCollection childOptions = new SearchOptionCollection();
            SearchOptionCollection allOptions = _searchCategoryService.GetSearchOptionsBySearchGroupId(this.SearchOption.SearchGroupId);
            foreach (SearchOption option in allOptions)
            {
                // Each option in the group is checked for its own children parameter, so this
                // makes one content lookup per option plus one per listed id.
                ContentParameter childOptionsParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.SearchOption, option.Id, "SearchOption.Children");

                if (childOptionsParameter != null)
                {
                    bool isValidOption = false;
                    string[] values = childOptionsParameter.ContentParameterValue.Split(',');
                    foreach (string strValue in values)
                    {
                        int id;
                        if (int.TryParse(strValue, out id))
                        {
                            SearchOption childOption = _searchCategoryService.GetSearchOption(id);
                            if (childOption != null)
                            {
                                childOptions.Add(childOption);
                                isValidOption = true;
                            }
                        }
                    }

                    // A parent is recorded only when at least one listed id resolves to an
                    // existing option. For example, "3,x" with option 3 present records 3 and the
                    // parent, while "x" alone records nothing.
                    if (isValidOption)
                    {
                        childOptions.Add(option);
                    }
                }
            }

            SearchOptionCollection allSearchOptions = _searchCategoryService.GetSearchOptionsBySearchGroupId(this.SearchOption.SearchGroupId);
            // Candidates are offered in name order. For example, with A, B, C and D in the group
            // and B holding "3" (C), editing A offers only D.
            foreach (var option in (from t in allSearchOptions select t).OrderBy(x => x.Name))
            {
                if (option.Id != SearchOption.Id)
                {
                    //find and remove if there are child match
                    SearchOption existingChildOption = childOptions.FirstOrDefault(x => x.Id == option.Id);
                    if (existingChildOption == null)
                    {
                        // Names are HTML-decoded and stripped of tags before display. Values use
                        // invariant culture so the TryParse calls in the handlers and OnSave read
                        // them back.
                        string optionName = StringHelper.RemoveHtmlTags(Server.HtmlDecode(option.Name));
                        string optionId = option.Id.ToString(CultureInfo.InvariantCulture);
                        childOptionsDropDown.Items.Add(new ListItem(optionName, optionId));
                    }
                }
            }
        }

        private void InitializeOptionMappingButtons()
        {
            // Missing Add or Delete rights on SearchCategories disable the matching button.
            // Enabled stays false across postbacks through view state.
            if (!AdminContext.IsAuthorized(AdminSubsystem.SearchCategories, AdminOperation.Add))
                addOptionMappingButton.Enabled = false;

            if (!AdminContext.IsAuthorized(AdminSubsystem.SearchCategories, AdminOperation.Delete))
                deleteOptionMappingButton.Enabled = false;
        }

        /// <summary>
        /// Lists the current children in stored order, skipping entries that do not parse or that
        /// name no existing option.
        /// </summary>
        private void LoadSearchOptionMappings()
        {
            childOptionsListBox.Items.Clear();
            ContentParameter childOptionsParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.SearchOption, this.SearchOption.Id, "SearchOption.Children");
            if (childOptionsParameter != null)
            {
                string[] values = childOptionsParameter.ContentParameterValue.Split(',');
                foreach (string strValue in values)
                {
                    int id;
                    if (int.TryParse(strValue, out id))
                    {
                        SearchOption searchOption = _searchCategoryService.GetSearchOption(id);
                        if (searchOption != null)
                        {
                            string optionName = StringHelper.RemoveHtmlTags(Server.HtmlDecode(searchOption.Name));
                            string optionId = searchOption.Id.ToString(CultureInfo.InvariantCulture);
                            childOptionsListBox.Items.Add(new ListItem(optionName, optionId));
                        }
                    }
                }
            }
        }

        protected void addOptionMappingButton_Click(object sender, EventArgs e)
        {
            int searchOptionId;
            // An empty or non-numeric selection does nothing and shows no message.
            if (int.TryParse(childOptionsDropDown.SelectedValue, out searchOptionId))
            {
                SearchOption searchOption = _searchCategoryService.GetSearchOption(searchOptionId);
                // Duplicates are detected by id value in the list box, not by name.
                ListItem existingListItem = childOptionsListBox.Items.FindByValue(searchOptionId.ToString(CultureInfo.InvariantCulture));
                if (existingListItem != null)
                    NotifyHelper.SetMessage("Selected mapping is already added.", "error");
                else
                {
                    // The item is copied from the drop-down as shown. The drop-down itself is left
                    // unchanged, and nothing is stored until OnSave.
                    childOptionsListBox.Items.Add(new ListItem(childOptionsDropDown.SelectedItem.Text, childOptionsDropDown.SelectedValue));
                    NotifyHelper.SetMessage("Selected mapping added successfully.", "ok");
                }
            }
        }

        protected void deleteOptionMappingButton_Click(object sender, EventArgs e)
        {
            // Only the first selected item is removed, and nothing is stored until OnSave.
            if (childOptionsListBox.SelectedIndex >= 0)
            {
                childOptionsListBox.Items.RemoveAt(childOptionsListBox.SelectedIndex);
                NotifyHelper.SetMessage("Mapping deleted successfully.", "ok");
            }
            else
            {
                NotifyHelper.SetMessage("Please select a mapping to be deleted.", "error");
            }
        }

        public override void OnSave()
        {
            StringBuilder builderOptionIds = new StringBuilder();
            // List items that do not parse as integers are dropped. Items 3 and 7 build "3,7,",
            // and that string is handed to RemoveEndingComma.
            foreach (ListItem item in childOptionsListBox.Items)
            {
                int id;
                if (int.TryParse(item.Value, out id))
                {
                    builderOptionIds.Append(id);
                    builderOptionIds.Append(",");
                }
            }
            string optionIds = StringHelper.RemoveEndingComma(builderOptionIds.ToString());
            ContentParameter childOptionsParameter = _contentService.GetContentParameterByContentIdParameterType(ContentType.SearchOption, SearchOption.Id, "SearchOption.Children");
            // A new parameter is created only when there is at least one id. An existing parameter
            // is always rewritten, even with an empty value, which clears the stored children.
            if (!string.IsNullOrEmpty(optionIds) || childOptionsParameter != null)
            {
                if (childOptionsParameter == null)
                {
                    childOptionsParameter = new ContentParameter
                    {
                        ContentTypeId = ContentType.SearchOption,
                        ContentId = SearchOption.Id,
                        ContentParameterType = "SearchOption.Children",
                        Enabled = true,
                    };
                }
                childOptionsParameter.ContentParameterValue = optionIds;

                _contentService.SaveContentParameter(childOptionsParameter);
            }
            // The Ok result is raised whether or not anything was written.
            OnDialogEvent(this, DialogEventResult.Ok, "Search option settings saved successfully.", true);
        }

        #endregion

        /// <summary>
        /// The title reads SearchOption again, so it costs another service lookup.
        /// </summary>
        public override string Title { get { return "Search Option Settings - " + SearchOption.Name; } }
        public override DialogButtons Buttons { get { return DialogButtons.Save | DialogButtons.Cancel; } }
        public override void OnOk()
        {
            base.OnOk();
            // After the base handling, this raises a Cancelled result with an empty message.
            OnDialogEvent(this, DialogEventResult.Cancelled, string.Empty, true);
        }
        public override bool RefreshParentOnClose { get { return false; } }
    }
}
