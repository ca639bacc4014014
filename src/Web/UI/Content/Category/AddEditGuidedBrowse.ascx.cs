/*
 * Adds a guided browse to the category model's GuidedBrowses collection, or edits one already
 * there, through a dialog. The colIndx query value picks the entry: a negative or missing index
 * means a new entry, and any other value selects an existing one. On the first request the
 * starting-method list is filled and, for an existing entry, its fields are copied into the
 * controls. OnSave copies the controls back, appending a new entry when needed, then reports
 * success and asks for the parent to be refreshed.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix;
using EvlaRix.ModuleAdmin;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public class AddEditGuidedBrowse : DialogBase
    {
        protected TextBox txtGuidedBrowseName;
        protected RequiredFieldValidator rfvGuidedBrowseName;
        protected TextBox txtGuidedBrowsePrefix;
        protected TextBox txtGuidedBrowseSuffix;
        protected TextBox txtGuidedBrowseNamingRule;
        protected TextBox txtGuidedBrowsePageSize;
        protected RequiredFieldValidator rfvGuidedBrowsePageSize;
        protected CompareValidator cvNumberOfResultsPerPageGreater;
        protected TextBox txtGuidedBrowseSortOrder;
        protected RegularExpressionValidator revGuidedBrowseSortOrder;
        protected DropDownList ddlStartingMethod;
        protected CheckBox chkIncludeInSitemap;
        protected CheckBox chkEnabled;

        // If the index of the collection is less than zero, then the guided browse has not been saved yet.
        public int GroupCollectionIndex
        {
            get
            {
                // A missing or non-numeric colIndx falls back to -1, the not-saved-yet case. For
                // example "?colIndx=2" gives 2, and "?colIndx=x" gives -1.
                int groupIndex = -1;
                int temp;
                if (int.TryParse(Request.QueryString["colIndx"], out temp))
                {
                    groupIndex = temp;
                }
                return groupIndex;
            }
        }
                
        public override string Title
        {
            get
            {
                return "Add/Edit Guided Browse";
            }
        }
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped on postback so that the user's edits and the chosen list item, which the
            // page restores, are not reset.
            if (!this.Page.IsPostBack)
            {
                // Must run before LoadGuidedBrowse, because setting SelectedValue there needs the
                // matching list item to exist already.
                LoadGuidedBrowseStartingMethods();
                if (GroupCollectionIndex >= 0)
                {
                    LoadGuidedBrowse();
                }
            }

        }
        private void LoadGuidedBrowseStartingMethods()
        {
            ddlStartingMethod.Items.Clear();
            // Item values are the enum's integer values as invariant-culture strings. This is the
            // same form LoadGuidedBrowse uses to select an item and OnSave parses back into the
            // enum.
            ddlStartingMethod.Items.Add(new ListItem(EnumHelper.GetGuidedBrowseStartingMethodName(GuidedBrowseStartingMethod.First), ((int)GuidedBrowseStartingMethod.First).ToString(CultureInfo.InvariantCulture)));
            ddlStartingMethod.Items.Add(new ListItem(EnumHelper.GetGuidedBrowseStartingMethodName(GuidedBrowseStartingMethod.MostPopular), ((int)GuidedBrowseStartingMethod.MostPopular).ToString(CultureInfo.InvariantCulture)));
        }
        private void LoadGuidedBrowse()
        {
            if (GroupCollectionIndex > -1)
            {
                var groupInfo = CategoryInfoModel.GuidedBrowses[GroupCollectionIndex];
                if (groupInfo != null)
                {
                    var group = groupInfo.GuidedBrowse;
                    txtGuidedBrowseName.Text = group.Name;
                    txtGuidedBrowsePrefix.Text = group.Prefix;
                    txtGuidedBrowseSuffix.Text = group.Suffix;
                    txtGuidedBrowseSortOrder.Text = group.SortOrder.ToString(CultureInfo.InvariantCulture);
                    txtGuidedBrowsePageSize.Text = group.PageSize.ToString(CultureInfo.InvariantCulture);
                    txtGuidedBrowseNamingRule.Text = group.NamingRule;
                    chkEnabled.Checked = group.Enabled;
                    // The stored StartingMethod becomes the same integer string used as an item
                    // value, so First or MostPopular is selected.
                    ddlStartingMethod.SelectedValue = ((int)group.StartingMethod).ToString(CultureInfo.InvariantCulture);
                    chkIncludeInSitemap.Checked = group.IncludeInSitemap;
                }
            }
        }

        public override void OnSave()
        {
            GuidedBrowseInformation info = null;
            // A new GuidedBrowse is appended to the model before its fields are set. This lets the
            // assignments below fill new and existing entries alike.
            if (GroupCollectionIndex < 0)
            {
                info = new GuidedBrowseInformation();
                info.GuidedBrowse = new GuidedBrowse();
                CategoryInfoModel.GuidedBrowses.Add(info);
            }
            else
            {
                info = CategoryInfoModel.GuidedBrowses[GroupCollectionIndex];
            }
            info.GuidedBrowse.Name = txtGuidedBrowseName.Text;
            info.GuidedBrowse.Prefix = txtGuidedBrowsePrefix.Text;
            info.GuidedBrowse.Suffix = txtGuidedBrowseSuffix.Text;
            info.GuidedBrowse.NamingRule = txtGuidedBrowseNamingRule.Text;
            info.GuidedBrowse.Enabled = chkEnabled.Checked;
            info.GuidedBrowse.IncludeInSitemap = chkIncludeInSitemap.Checked;
            // A value that fails to parse leaves SortOrder as it was: the default of a fresh
            // GuidedBrowse, or the earlier value when editing. For example "5" sets 5, while
            // "five" keeps the old value. PageSize and StartingMethod below follow the same rule.
            int sortOrder = 0;
            if (int.TryParse(txtGuidedBrowseSortOrder.Text, out sortOrder))
            {
                info.GuidedBrowse.SortOrder = sortOrder;
            }
            int pageSize = 0;
            if (int.TryParse(txtGuidedBrowsePageSize.Text, out pageSize))
            {
                info.GuidedBrowse.PageSize = pageSize;
            }
            int startingMethod = 0;
            if (int.TryParse(ddlStartingMethod.SelectedValue, out startingMethod))
            {
                // The parsed integer is cast straight to the enum. The list offers only First and
                // MostPopular.
                info.GuidedBrowse.StartingMethod = (GuidedBrowseStartingMethod)startingMethod;
            }
            OnDialogEvent(this, DialogEventResult.Success, "Guided browse added successfully.", true);
        }
    }
}
