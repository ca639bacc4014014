/*
 * Edits one SearchOption through SearchCategoryService. On the first request, OnLoad lists the
 * options of the group's parent group as possible parents, then copies a stored option's fields
 * into the controls and selects its present parents. OnSave loads the option again or starts a new
 * one in the sgid group. It saves the option first and then saves the selected parent ids for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Search
{
    /// <summary>
    /// Adds a search option to a search group (sgid) or edits one (soid), with its parent options among the options of the group's
    /// parent group (PopupControl.AddSearchOption).
    /// </summary>
    public class AddEditSearchOption : DialogBase
    {
        protected TextBox txtName;
        protected TextBox txtSortOrder;
        protected CheckBox chkEnabled;
        protected ListBox lbParentOptions;

        private readonly SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        private int SearchGroupId
        {
            get { return Convert.ToInt32(Request.QueryString["sgid"], CultureInfo.InvariantCulture); }
        }

        private int SearchOptionId
        {
            get { return Convert.ToInt32(Request.QueryString["soid"], CultureInfo.InvariantCulture); }
        }

        public override string Title
        {
            get { return SearchOptionId == 0 ? "Add Search Option" : "Edit Search Option"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                SearchGroup group = _searchCategoryService.GetSearchGroup(SearchGroupId);
                // When the group has no parent group, or the group isn't found, the list stays
                // empty and the option can't be given parents here.
                if (group != null && group.ParentSearchGroupId.HasValue)
                {
                    foreach (SearchOption parent in _searchCategoryService.GetSearchOptionsBySearchGroupId(group.ParentSearchGroupId.Value))
                    {
                        lbParentOptions.Items.Add(new ListItem(parent.Name, parent.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
                SearchOption option = _searchCategoryService.GetSearchOption(SearchOptionId);
                if (option != null)
                {
                    txtName.Text = option.Name;
                    txtSortOrder.Text = option.SortOrder.ToString(CultureInfo.InvariantCulture);
                    chkEnabled.Checked = option.Enabled;
                    // A link whose parent isn't in the list, such as an option of some other
                    // group, is passed over.
                    foreach (var link in _searchCategoryService.GetSearchOptionToSearchOptionsByChildOptionId(option.Id))
                    {
                        ListItem item = lbParentOptions.Items.FindByValue(link.ParentSearchOptionId.ToString(CultureInfo.InvariantCulture));
                        if (item != null)
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
        }

        public override void OnSave()
        {
            // A new option goes into the group named by sgid. An existing option keeps its own
            // group.
            SearchOption option = _searchCategoryService.GetSearchOption(SearchOptionId) ?? new SearchOption { SearchGroupId = SearchGroupId };
            option.Name = txtName.Text.Trim();
            int sortOrder;
            // A sort order that isn't an integer is saved as 0.
            option.SortOrder = int.TryParse(txtSortOrder.Text, out sortOrder) ? sortOrder : 0;
            option.Enabled = chkEnabled.Checked;
            try
            {
                // The option is saved before its parents, and the parents' save takes option.Id.
                // Selecting items 4 and 9 gives the list [4, 9]; selecting none gives an empty
                // list.
                _searchCategoryService.SaveSearchOption(option);
                _searchCategoryService.SaveSearchOptionParents(option.Id,
                    lbParentOptions.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => int.Parse(i.Value, CultureInfo.InvariantCulture)).ToList());
                OnDialogEvent(this, DialogEventResult.Saved, "Search option '" + option.Name + "' saved successfully.", true);
            }
            catch (ConstraintException)
            {
                // A ConstraintException from either save ends here. If it comes from the parents'
                // save, the option itself has already been saved.
                OnDialogEvent(this, DialogEventResult.Unsuccessful, "Search option '" + option.Name + "' already exists in the group.");
            }
        }
    }
}
