/*
 * Adds a search group to, or edits one in, the guided browse or fixed guided browse entry of
 * CategoryInfoModel that the "colIndx" query value selects. The "chiIndx" value picks the search
 * group to edit, and a missing or negative value means a new one is added. The "gbtype" value
 * decides which collection is used and whether the navigation level and list type rows are shown.
 * On the first request the dropdowns are filled before any stored group is copied into the form.
 * OnSave validates the form, writes it back into the in-memory collection and raises the dialog's
 * Save event.
 */
using System;
using System.Text;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Elastic.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using Configuration = VerticalPlatform.Admin.Web.Configuration.Configuration;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddEditGuidedBrowseSearchGroup : DialogBase
    {
        /// <summary>
        /// Used only to list the site's search groups.
        /// </summary>
        SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        #region Properties

        /// <summary>
        /// Parsed from "colIndx" on each read; it is -1 when missing or not an integer, and in that
        /// case OnLoad copies no stored group into the form.
        /// </summary>
        public int GroupCollectionIndex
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
        /// Parsed from "chiIndx"; it is -1 when missing or not an integer, which OnSave and
        /// ValidateSearchGroup treat as adding a new group.
        /// </summary>
        public int SearchGroupIndex
        {
            get
            {
                int index = -1;
                int tmpIndex;
                if (int.TryParse(Request.QueryString["chiIndx"], out tmpIndex))
                {
                    index = tmpIndex;
                }
                return index;
            }
        }

        /// <summary>
        /// Defaults to GuidedBrowse; a parsed integer is cast straight to the enum.
        /// </summary>
        public GuidedBrowseType BrowseType
        {
            get
            {
                GuidedBrowseType browseType = GuidedBrowseType.GuidedBrowse;
                int tmpIndex;
                if (int.TryParse(Request.QueryString["gbtype"], out tmpIndex))
                {
                    browseType = (GuidedBrowseType)tmpIndex;
                }
                return browseType;
            }
        }

        /// <summary>
        /// Chooses the fixed or the normal guided browse entry at GroupCollectionIndex on every
        /// read, so changes go into the model's own collection.
        /// </summary>
        public VerticalPlatform.Core.Data.Collections.GuidedBrowseSearchGroupInformationCollection GuidedBrowseSearchGroups
        {
            get
            {
                if (BrowseType == GuidedBrowseType.GuidedBrowse)
                    return CategoryInfoModel.GuidedBrowses[GroupCollectionIndex].GuidedBrowseSearchGroups;
                else
                    return CategoryInfoModel.FixedGuidedBrowses[GroupCollectionIndex].GuidedBrowseSearchGroups;
            }
        }

        public override string Title
        {
            get
            {
                string stype = "Guided Browse";
                if (BrowseType == GuidedBrowseType.FixedGuidedBrowse)
                    stype = "Fixed Guided Browse";

                return "Add/Edit " + stype + " Search Group";
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                // Set to true so the parent page reloads and shows the added or changed group
                // after the dialog closes.
                return true;
            }
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!this.Page.IsPostBack)
            {
                // The lists are filled before LoadGuidedBrowseSearchGroup runs so that its
                // SelectedValue assignments find the matching items.
                LoadSearchGroups();
                LoadListType();
                LoadNavigationLevel();

                if (GroupCollectionIndex >= 0)
                {
                    LoadGuidedBrowseSearchGroup();
                }
            }
        }

        #region Helper Methods

        #region Loading Methods

        private void LoadSearchGroups()
        {
            // The placeholder has an empty value, which int.TryParse rejects, so
            // ValidateSearchGroup reports that a group must be selected while the placeholder is
            // chosen.
            searchGroupList.Items.Add(new ListItem("Select", string.Empty));
            VerticalPlatform.Core.Data.Collections.SearchGroupCollection tmpGroup = _searchCategoryService.GetSearchGroupsBySiteId(AdminContext.Current.Site.Id);

            foreach (VerticalPlatform.Core.Data.Entities.SearchGroup group in tmpGroup)
            {
                // The display text is HTML-decoded and stripped of tags, and the value is the
                // group id in invariant form so OnSave can parse it back.
                searchGroupList.Items.Add(new ListItem(StringHelper.RemoveHtmlTags(Server.HtmlDecode(group.Name)), group.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Navigation level applies only to fixed guided browse; the item values are the enum's
        /// integer values so OnSave can cast them back.
        /// </summary>
        private void LoadNavigationLevel()
        {
            if (BrowseType == GuidedBrowseType.GuidedBrowse)
            {
                trNavigationLevelDisplay.Visible = false;
            }
            else
            {
                trNavigationLevelDisplay.Visible = true;
                navigationLevel.Items.Add(new ListItem(NavigationLevel.Heading.ToString(), ((int)NavigationLevel.Heading).ToString(CultureInfo.InvariantCulture)));
                navigationLevel.Items.Add(new ListItem(NavigationLevel.Item.ToString(), ((int)NavigationLevel.Item).ToString(CultureInfo.InvariantCulture)));
                navigationLevel.Items.Add(new ListItem(NavigationLevel.Section.ToString(), ((int)NavigationLevel.Section).ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// As in LoadNavigationLevel, only fixed guided browse gets list type choices, each valued
        /// by its integer.
        /// </summary>
        private void LoadListType()
        {
            if (BrowseType == GuidedBrowseType.GuidedBrowse)
            {
                trListType.Visible = false;
            }
            else
            {
                trListType.Visible = true;
                listType.Items.Add(new ListItem(VerticlePlatform.ElasticSearch.NEST.Helpers.SearchHelper.GetSearchGroupDisplayMethod(VerticalPlatform.Elastic.Core.Data.Entities.ListType.LinkList), ((int)VerticalPlatform.Elastic.Core.Data.Entities.ListType.LinkList).ToString(CultureInfo.InvariantCulture)));
                listType.Items.Add(new ListItem(VerticlePlatform.ElasticSearch.NEST.Helpers.SearchHelper.GetSearchGroupDisplayMethod(VerticalPlatform.Elastic.Core.Data.Entities.ListType.List), ((int)VerticalPlatform.Elastic.Core.Data.Entities.ListType.List).ToString(CultureInfo.InvariantCulture)));
            }
        }

        private void LoadGuidedBrowseSearchGroup()
        {
            if (SearchGroupIndex > -1)
            {
                VerticalPlatform.Core.Data.CompositeEntities.GuidedBrowseSearchGroupInformation gbsg = GuidedBrowseSearchGroups[SearchGroupIndex];
                if (gbsg != null)
                {
                    GuidedBrowseSearchGroup sg = gbsg.GuidedBrowseSearchGroup;

                    searchGroupList.SelectedValue = sg.SearchGroupId.ToString(CultureInfo.InvariantCulture);
                    // Disabled when editing so the stored search group cannot be swapped;
                    // ValidateSearchGroup skips its duplicate check in that case.
                    searchGroupList.Enabled = false;

                    searchGroupName.Text = sg.Name;
                    description.Text = sg.Description;
                    prefix.Text = sg.Prefix;
                    suffix.Text = sg.Suffix;
                    groupSortOrder.Text = sg.SortOrder.ToString(CultureInfo.InvariantCulture);

                    includeAll.Checked = sg.IncludeAllOptions;
                    enabled.Checked = sg.Enabled;

                    // The fixed-only fields are restored only when the stored group is fixed,
                    // which matches the lists that were filled.
                    if (sg.GuidedBrowseType == GuidedBrowseType.FixedGuidedBrowse)
                    {
                        navigationLevel.SelectedValue = ((int)sg.NavigationLevel).ToString(CultureInfo.InvariantCulture);
                        listType.SelectedValue = ((int)sg.ListType).ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        #endregion

        public override void OnSave()
        {
            if (ValidateSearchGroup())
            {
                VerticalPlatform.Core.Data.CompositeEntities.GuidedBrowseSearchGroupInformation sg = null;
                // A negative index appends a new entry with a fresh GuidedBrowseSearchGroup;
                // otherwise the entry at SearchGroupIndex is changed in place.
                if (SearchGroupIndex < 0)
                {
                    sg = new VerticalPlatform.Core.Data.CompositeEntities.GuidedBrowseSearchGroupInformation();
                    sg.GuidedBrowseSearchGroup = new GuidedBrowseSearchGroup();
                    GuidedBrowseSearchGroups.Add(sg);
                }
                else
                {
                    sg = GuidedBrowseSearchGroups[SearchGroupIndex];
                }

                sg.GuidedBrowseSearchGroup.Name = searchGroupName.Text;
                sg.GuidedBrowseSearchGroup.Description = StringHelper.FixHtmlTagErrors(description.Text);
                sg.GuidedBrowseSearchGroup.Prefix = prefix.Text;
                sg.GuidedBrowseSearchGroup.Suffix = suffix.Text;
                sg.GuidedBrowseSearchGroup.IncludeAllOptions = includeAll.Checked;
                sg.GuidedBrowseSearchGroup.Enabled = enabled.Checked;
                sg.GuidedBrowseSearchGroup.GuidedBrowseType = BrowseType;
                int sortOrder = 0;
                // A non-numeric sort order leaves the entity's current sort order unchanged.
                if (int.TryParse(groupSortOrder.Text, out sortOrder))
                {
                    sg.GuidedBrowseSearchGroup.SortOrder = sortOrder;
                }

                int searchGroupId = 0;
                // ValidateSearchGroup has already required this value to parse, so by this point
                // the assignment always runs.
                if (int.TryParse(searchGroupList.SelectedValue, out searchGroupId))
                {
                    sg.GuidedBrowseSearchGroup.SearchGroupId = searchGroupId;
                }

                // Navigation level and list type are stored only for fixed guided browse, parsed
                // from the dropdown values and cast to the enums.
                if (BrowseType == GuidedBrowseType.FixedGuidedBrowse)
                {
                    int int32WithNavLevel = 0;
                    if (int.TryParse(navigationLevel.SelectedValue, out int32WithNavLevel))
                    {
                        sg.GuidedBrowseSearchGroup.NavigationLevel = ((NavigationLevel)int32WithNavLevel);
                    }

                    int32WithNavLevel = 0;
                    if (int.TryParse(listType.SelectedValue, out int32WithNavLevel))
                    {
                        sg.GuidedBrowseSearchGroup.ListType = ((VerticalPlatform.Core.Data.Entities.ListType)int32WithNavLevel);
                    }
                }
                // Raises Save with a message for the parent; nothing is written through the
                // service here.
                OnDialogEvent(this, DialogEventResult.Save, "Search group added successfully.", true);
            }
        }

        /// <summary>
        /// Checks that a search group is chosen and, when adding, that no entry in this collection
        /// already uses it; any problem is shown as one warning and false is returned.
        /// </summary>
        private bool ValidateSearchGroup()
        {
            bool bOk = true;
            StringBuilder sbErrMsg = new StringBuilder();

            int searchGroupId = 0;
            if (int.TryParse(searchGroupList.SelectedValue, out searchGroupId))
            {
                VerticalPlatform.Core.Data.CompositeEntities.GuidedBrowseSearchGroupInformation sg = GuidedBrowseSearchGroups.FirstOrDefault(csg => csg.GuidedBrowseSearchGroup.SearchGroupId == searchGroupId);
                // The duplicate check runs only when SearchGroupIndex is -1; for example, adding
                // group 8 fails when an entry already has SearchGroupId 8.
                if (sg != null && SearchGroupIndex == -1)
                {
                    bOk = false;
                    sbErrMsg.Append("Selected search group already exists. ");
                }
            }
            else
            {
                bOk = false;
                sbErrMsg.Append("Please select a search group. ");
            }

            if (!bOk)
            {
                string errMsg = sbErrMsg.ToString();
                NotifyHelper.SetMessage(errMsg, "warning");
            }

            return bOk;
        }

        #region Event Handler

        protected void ddlSearchGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fills the name box with the chosen group's display text.
            searchGroupName.Text = searchGroupList.SelectedItem.Text;
        }
        #endregion

        #endregion
    }
}
