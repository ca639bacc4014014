/*
 * Edits one SearchGroup of the admin site through SearchCategoryService. On the first request,
 * OnLoad fills the parent list with "(none)" and the site's other groups, then copies a stored
 * group's fields into the controls. OnSave loads the group again or starts a new one for the site,
 * copies the trimmed texts, the parent and the flags into it, and saves it. A ConstraintException
 * becomes an "already exists" message.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Search
{
    /// <summary>
    /// Adds a search group to the site or edits one (sgid), from the search group list (PopupControl.AddSearchGroup).
    /// </summary>
    public class AddEditSearchGroup : DialogBase
    {
        protected TextBox txtName;
        protected TextBox txtDescription;
        protected TextBox txtPrefix;
        protected TextBox txtSuffix;
        protected DropDownList ddlParentGroup;
        protected CheckBox chkAddOptionsAutomatically;
        protected CheckBox chkSearchEnabled;
        protected CheckBox chkLocked;
        protected CheckBox chkEnabled;

        private readonly SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        /// <summary>
        /// A missing sgid gives 0, which the title treats as adding a new group.
        /// </summary>
        private int SearchGroupId
        {
            get { return Convert.ToInt32(Request.QueryString["sgid"], CultureInfo.InvariantCulture); }
        }

        public override string Title
        {
            get { return SearchGroupId == 0 ? "Add Search Group" : "Edit Search Group"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // The "(none)" item has an empty value, which OnSave turns into a null parent.
                ddlParentGroup.Items.Add(new ListItem("(none)", string.Empty));
                foreach (SearchGroup group in _searchCategoryService.GetSearchGroupsBySiteId(AdminContext.Current.Site.Id))
                {
                    // The group being edited is left out so that it can't be chosen as its own
                    // parent.
                    if (group.Id != SearchGroupId)
                    {
                        ddlParentGroup.Items.Add(new ListItem(group.Name, group.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
                SearchGroup searchGroup = _searchCategoryService.GetSearchGroup(SearchGroupId);
                if (searchGroup != null)
                {
                    txtName.Text = searchGroup.Name;
                    txtDescription.Text = searchGroup.Description;
                    txtPrefix.Text = searchGroup.PrefixText;
                    txtSuffix.Text = searchGroup.SuffixText;
                    // A null parent selects "(none)" through its empty value.
                    ddlParentGroup.SelectedValue = searchGroup.ParentSearchGroupId.HasValue ? searchGroup.ParentSearchGroupId.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                    chkAddOptionsAutomatically.Checked = searchGroup.AddOptionsAutomatically;
                    chkSearchEnabled.Checked = searchGroup.SearchEnabled;
                    chkLocked.Checked = searchGroup.Locked;
                    chkEnabled.Checked = searchGroup.Enabled;
                }
            }
        }

        public override void OnSave()
        {
            // A new group gets the current site. An existing group keeps its own site.
            SearchGroup searchGroup = _searchCategoryService.GetSearchGroup(SearchGroupId) ?? new SearchGroup { SiteId = AdminContext.Current.Site.Id };
            searchGroup.Name = txtName.Text.Trim();
            searchGroup.Description = txtDescription.Text.Trim();
            searchGroup.PrefixText = txtPrefix.Text.Trim();
            searchGroup.SuffixText = txtSuffix.Text.Trim();
            // An empty value, from "(none)", gives a null parent. Otherwise the value is parsed as
            // the parent's id, so "7" gives 7.
            searchGroup.ParentSearchGroupId = ddlParentGroup.SelectedValue.Length == 0 ? (int?)null : int.Parse(ddlParentGroup.SelectedValue, CultureInfo.InvariantCulture);
            searchGroup.AddOptionsAutomatically = chkAddOptionsAutomatically.Checked;
            searchGroup.SearchEnabled = chkSearchEnabled.Checked;
            searchGroup.Locked = chkLocked.Checked;
            searchGroup.Enabled = chkEnabled.Checked;
            try
            {
                _searchCategoryService.SaveSearchGroup(searchGroup);
                OnDialogEvent(this, DialogEventResult.Saved, "Search group '" + searchGroup.Name + "' saved successfully.", true);
            }
            catch (ConstraintException)
            {
                // A ConstraintException from SaveSearchGroup is reported with Unsuccessful as the
                // name already existing. Unlike the success call, no final true is passed here.
                OnDialogEvent(this, DialogEventResult.Unsuccessful, "Search group '" + searchGroup.Name + "' already exists.");
            }
        }
    }
}
