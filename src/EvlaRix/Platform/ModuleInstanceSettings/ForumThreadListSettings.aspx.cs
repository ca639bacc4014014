/*
 * Backs a settings dialog for a forum thread list module. On init it fills the option drop-downs
 * from the display-setting and sorting-property enums. It then walks the module's stored settings
 * and copies each known one into its control, keeping that setting's Id in a matching hidden
 * field. Button handlers let the user build ordered lists of display settings, manual thread Ids,
 * topic Ids and sort properties, and they reject duplicates. OnSave runs Validate first; only if
 * it passes does it write every control back as a named setting, paired with the Id from its
 * hidden field, before calling the base save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ForumThreadListSettings : DialogSettingBase
    {
        /// <summary>
        /// Created once per page instance from the factory. It turns stored Id lists into titled
        /// list items on init, and it looks up a single thread or topic when the user adds one by
        /// Id.
        /// </summary>
        private readonly ForumService _forumService = ServiceFactory.CreateService<ForumService>();

        public override string Title => "Forum Thread List Settings";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Both loaders run before the settings loop because that loop selects values in
            // defaultSort, which needs its items already present; the add handlers also read from
            // the drop-downs these loaders fill.
            LoadDisplaySettings();
            LoadSortingProperties();

            // Settings whose names match no case are left untouched. For each matched setting its
            // Id goes into a hidden field, so OnSave can pass it back alongside the edited value.
            Settings.ToList().ForEach(setting =>
            {
                switch (setting.Name)
                {
                    case "FourmThreadListDisplaySettings":
                        if (!String.IsNullOrEmpty(setting.Value))
                        {
                            // The stored value is a comma-separated list of enum ints: "3,1"
                            // becomes two list items in that order, each showing its display text
                            // and keeping the int as its value. OnSave joins the values in list
                            // order, so the order the user arranged is what gets stored.
                            setting.Value.Split(',').Select(v => (ForumThreadDisplaySetting)int.Parse(v)).ToList().ForEach(property =>
                            {
                                forumThreadDisplaySettingList.Items.Add(new ListItem(property.GetForumThreadDisplaySettingText(), ((int)property).ToString(CultureInfo.InvariantCulture)));
                            });
                        }
                        displaySettingHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListManualListing":
                        if (!String.IsNullOrEmpty(setting.Value))
                        {
                            // The whole comma-separated Id string goes to the service in one call;
                            // each returned thread becomes an item with its title as text and its
                            // Id as value.
                            _forumService.GetForumThreads(setting.Value).ToList().ForEach(forumThread =>
                            {
                                manualForumThreadList.Items.Add(new ListItem(forumThread.Title, forumThread.Id.ToString(CultureInfo.InvariantCulture)));
                            });
                        }
                        manualForumThreadListingHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    // Topics follow the same pattern as manual threads: one service call with the
                    // stored Id list, one item per returned topic.
                    case "ForumThreadListForumTopics":
                        if (!String.IsNullOrEmpty(setting.Value))
                        {
                            _forumService.GetForumTopics(setting.Value).ToList().ForEach(forumTopic =>
                            {
                                forumTopicList.Items.Add(new ListItem(forumTopic.Title, forumTopic.Id.ToString(CultureInfo.InvariantCulture)));
                            });
                        }
                        forumTopicHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListThreadsPerPage":
                        // Numeric settings are copied as raw text; nothing parses them on load or
                        // on save.
                        numberOfThreadsPerPage.Text = setting.Value;
                        numberOfThreadsPerPageHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListMaxThreads":
                        maxNumberOfThreads.Text = setting.Value;
                        maxNumberOfThreadsHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListEnablePaging":
                        bool enablePagingValue;
                        // A missing or unparsable value leaves the checkbox in its markup default
                        // rather than forcing it to false.
                        if (Boolean.TryParse(setting.Value, out enablePagingValue))
                        {
                            enablePaging.Checked = enablePagingValue;
                        }

                        enablePagingHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListTitleDisplayLength":
                        titleDisplayLength.Text = setting.Value;
                        titleDisplayLengthHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListHideWhenEmpty":
                        bool hideWhenEmptyValue;
                        if (Boolean.TryParse(setting.Value, out hideWhenEmptyValue))
                        {
                            hideWhenEmpty.Checked = hideWhenEmptyValue;
                        }

                        hideWhenEmptyHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListOpenInNewWindow":
                        bool openInNewWindowValue;
                        if (Boolean.TryParse(setting.Value, out openInNewWindowValue))
                        {
                            openInNewWindowCheckBox.Checked = openInNewWindowValue;
                        }

                        openInNewWindowHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListDefaultSortingProperty":
                        if (!string.IsNullOrEmpty(setting.Value))
                        {
                            // Stored as "<sort property int>|<sort order value>"; the first part
                            // selects an item in defaultSort and the second an item in
                            // defaultSortOrder. OnSave writes back the same shape using
                            // String.Format.
                            var values = setting.Value.Split('|');

                            defaultSort.SelectedValue = values[0];
                            defaultSortOrder.SelectedValue = values[1];
                        }

                        defaultSortHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ForumThreadListSortingProperties":
                        if (!string.IsNullOrEmpty(setting.Value))
                        {
                            // Same comma-separated enum-int format as the display settings, with
                            // the list order kept.
                            setting.Value.Split(',').Select(v => (ForumThreadSortingProperty)int.Parse(v)).ToList().ForEach(property =>
                            {
                                sortPropertiesList.Items.Add(new ListItem(property.GetForumThreadSortingPropertyText(), ((int)property).ToString(CultureInfo.InvariantCulture)));
                            });
                        }

                        sortPropertiesHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                        break;
                }
            });
        }

        public override void OnSave()
        {
            // When validation fails nothing is added and the base save is skipped; Validate has
            // already shown the errors.
            if (Validate())
            {
                //save Display Setting
                AddModuleSettingToCollection(displaySettingHidden.Value, "FourmThreadListDisplaySettings",
                    forumThreadDisplaySettingList.Items.Cast<ListItem>().Select(li => li.Value).GetCommaSeparatedString());

                //save Manual Forum Thread Listing
                AddModuleSettingToCollection(manualForumThreadListingHidden.Value, "ForumThreadListManualListing",
                    manualForumThreadList.Items.Cast<ListItem>().Select(li => li.Value).GetCommaSeparatedString());

                //save Forum Topic (Category) Filter
                AddModuleSettingToCollection(forumTopicHidden.Value, "ForumThreadListForumTopics",
                    forumTopicList.Items.Cast<ListItem>().Select(li => li.Value).GetCommaSeparatedString());

                //save Number Of Threads Per Page
                AddModuleSettingToCollection(numberOfThreadsPerPageHidden.Value, "ForumThreadListThreadsPerPage",
                    numberOfThreadsPerPage.Text);

                //save Max Number Of Threads
                AddModuleSettingToCollection(maxNumberOfThreadsHidden.Value, "ForumThreadListMaxThreads",
                    maxNumberOfThreads.Text);

                //save Enable Paging
                AddModuleSettingToCollection(enablePagingHidden.Value, "ForumThreadListEnablePaging",
                    enablePaging.Checked.ToString(CultureInfo.InvariantCulture));

                //save Title Display Length
                AddModuleSettingToCollection(titleDisplayLengthHidden.Value, "ForumThreadListTitleDisplayLength",
                    titleDisplayLength.Text);

                //save Hide When Empty
                AddModuleSettingToCollection(hideWhenEmptyHidden.Value, "ForumThreadListHideWhenEmpty",
                    hideWhenEmpty.Checked.ToString(CultureInfo.InvariantCulture));

                //save Open In New Window
                AddModuleSettingToCollection(openInNewWindowHidden.Value, "ForumThreadListOpenInNewWindow",
                    openInNewWindowCheckBox.Checked.ToString(CultureInfo.InvariantCulture));

                //save Default Sort Property
                AddModuleSettingToCollection(defaultSortHidden.Value, "ForumThreadListDefaultSortingProperty",
                    String.Format("{0}|{1}", defaultSort.SelectedItem.Value, defaultSortOrder.SelectedItem.Value));

                //save list of sort properties
                AddModuleSettingToCollection(sortPropertiesHidden.Value, "ForumThreadListSortingProperties",
                    sortPropertiesList.Items.Cast<ListItem>().Select(li => li.Value).GetCommaSeparatedString());

                // Called only after all eleven settings are added, so the base save runs with the
                // full set.
                base.OnSave();
            }
        }

        /// <summary>
        /// Checks every rule instead of stopping at the first failure, appending one line per
        /// failed rule. It then reports them all together through NotifyHelper and returns false if
        /// any rule failed.
        /// </summary>
        public override bool Validate()
        {
            var formIsValid = true;
            var errorMessage = new StringBuilder();

            //Validation rule #1: There must be one or more display settings
            if (!forumThreadDisplaySettingList.Items.Cast<ListItem>().Any())
            {
                formIsValid = false;
                errorMessage.AppendLine("Please Provide Display Settings.");
            }

            //Validation rule #2: There must be a value for either "Forum Topics" or "Manual Forum Listing"
            if (!manualForumThreadList.Items.Cast<ListItem>().Any() && 
                !forumTopicList.Items.Cast<ListItem>().Any())
            {
                // Either list on its own is enough, and both may be filled.
                formIsValid = false;
                errorMessage.AppendLine("Please Provide Values for Either 'Forum Topics' or 'Manual Forum Listing'");
            }

            if (!formIsValid)
            {
                //If the form is not valid, let the user know the details of the error
                NotifyHelper.SetMessage(errorMessage.ToString(), "error");
            }

            return formIsValid;
        }

        #region RearrangeDisplaySettings
        /// <summary>
        /// Moves the selected item up one place by removing and reinserting it. For example,
        /// selecting C in [A,B,C] (index 2) removes it to give [A,B], then inserts at 1 to give
        /// [A,C,B]. Nothing happens when there is no selection (index -1) or the top item is
        /// selected (index 0).
        /// </summary>
        private void MoveUp(ListBox listBox)
        {
            if (listBox != null && listBox.Items.Cast<ListItem>().Any())
            {
                //Find the index of the selected item
                var currentIndex = listBox.SelectedIndex;
                if (currentIndex > 0)
                {
                    //Specify where to place the selected item
                    var newIndex = currentIndex - 1;

                    //Remove the item from the current place
                    var item = listBox.Items[currentIndex];
                    listBox.Items.RemoveAt(currentIndex);

                    //Insert the item into its new place
                    //Shifts all the other items out of the way, 
                    //but that's what we want
                    listBox.Items.Insert(newIndex, item);
                }
            }
        }

        /// <summary>
        /// Mirror of MoveUp: selecting A in [A,B,C] removes it to give [B,C], then inserts at 1 to
        /// give [B,A,C]. The upper bound skips the last item, where inserting at index+1 would fall
        /// outside the list shortened by the removal.
        /// </summary>
        private void MoveDown(ListBox listBox)
        {
            if (listBox != null && listBox.Items.Cast<ListItem>().Any())
            {
                //Find the index of the selected item
                var currentIndex = listBox.SelectedIndex;

                //If the item exists and it's not already the last one
                if (currentIndex >= 0 && currentIndex < listBox.Items.Count - 1)
                {
                    //Specify where to place the selected item
                    var newIndex = currentIndex + 1;

                    //Remove the item from the current place
                    var item = listBox.Items[currentIndex];
                    listBox.Items.RemoveAt(currentIndex);

                    //Insert the item into its new place
                    //Shifts all the other items out of the way, but that's what we want
                    listBox.Items.Insert(newIndex, item);
                }
            }
        }

        /// <summary>
        /// Shared by all three list boxes. It removes only the selected item; with no selection
        /// SelectedIndex is -1 and the list is left as it is.
        /// </summary>
        private void Remove(ListBox listBox)
        {
            if (listBox != null && listBox.Items.Cast<ListItem>().Any())
            {
                if (listBox.SelectedIndex >= 0)
                {
                    listBox.Items.RemoveAt(listBox.SelectedIndex);
                }
            }
        }
        #endregion

        #region DisplaySetting
        private void LoadDisplaySettings()
        {
            // NotSet is left out, so it can never be picked as a display setting. Each option's
            // value is the enum's int in invariant culture, matching the values the load loop
            // parses and OnSave stores.
            Enum.GetValues(typeof(ForumThreadDisplaySetting)).Cast<ForumThreadDisplaySetting>().Where(displaySetting => displaySetting != ForumThreadDisplaySetting.NotSet).ToList().ForEach(displaySetting =>
            {
                forumThreadDisplaySettingDropDown.Items.Add(new ListItem(displaySetting.GetForumThreadDisplaySettingText(), ((int)displaySetting).ToString(CultureInfo.InvariantCulture)));
            });
        }

        protected void addDisplaySettings_OnClick(object sender, EventArgs e)
        {
            // Adds the chosen drop-down option only if no list item already has that value, so
            // each display setting appears at most once.
            if (forumThreadDisplaySettingList.Items.Cast<ListItem>().All(li => li.Value != forumThreadDisplaySettingDropDown.SelectedValue))
            {
                forumThreadDisplaySettingList.Items.Add(new ListItem(forumThreadDisplaySettingDropDown.SelectedItem.Text, forumThreadDisplaySettingDropDown.SelectedItem.Value));
            }
        }

        protected void displaySettingUp_OnClick(object sender, EventArgs e)
        {
            this.MoveUp(forumThreadDisplaySettingList);
        }

        protected void displaySettingDown_OnClick(object sender, EventArgs e)
        {
            this.MoveDown(forumThreadDisplaySettingList);
        }

        protected void displaySettingRemove_OnClick(object sender, EventArgs e)
        {
            this.Remove(forumThreadDisplaySettingList);
        }
        #endregion

        #region ForumTopic
        protected void addForumTopic_OnClick(object sender, EventArgs e)
        {
            var forumTopicId = 0;

            // Blank or non-numeric input is ignored, and the box is cleared afterwards in every
            // case.
            if (!String.IsNullOrEmpty(forumTopicFilter.Text) && int.TryParse(forumTopicFilter.Text, out forumTopicId))
            {
                var forumTopic = _forumService.GetForumTopic(forumTopicId);
                // The duplicate check compares Id strings, so adding a topic that is already
                // listed changes nothing.
                if (forumTopicList.Items.Cast<ListItem>().All(li => li.Value != forumTopic.Id.ToString(CultureInfo.InvariantCulture)))
                {
                    forumTopicList.Items.Add(new ListItem(forumTopic.Title, forumTopic.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            forumTopicFilter.Text = string.Empty;
        }

        protected void removeForumTopic_OnClick(object sender, EventArgs e)
        {
            this.Remove(forumTopicList);
        }
        #endregion

        #region SortingProperties
        private void LoadSortingProperties()
        {
            // The default-sort drop-down and the drop-down that feeds the sort list get the same
            // options in enum order, with NotSet excluded.
            Enum.GetValues(typeof(ForumThreadSortingProperty)).Cast<ForumThreadSortingProperty>().Where(sortingProperty => sortingProperty != ForumThreadSortingProperty.NotSet).ToList().ForEach(sortingProperty =>
            {
                defaultSort.Items.Add(new ListItem(sortingProperty.GetForumThreadSortingPropertyText(), ((int)sortingProperty).ToString(CultureInfo.InvariantCulture)));
                sortPropertiesDropDown.Items.Add(new ListItem(sortingProperty.GetForumThreadSortingPropertyText(), ((int)sortingProperty).ToString(CultureInfo.InvariantCulture)));
            });
        }

        protected void addSortProperties_OnClick(object sender, EventArgs e)
        {
            // An option is added to the sort list only if its value is not already there.
            if (sortPropertiesList.Items.Cast<ListItem>().All(li => li.Value != sortPropertiesDropDown.SelectedValue))
            {
                sortPropertiesList.Items.Add(new ListItem(sortPropertiesDropDown.SelectedItem.Text, sortPropertiesDropDown.SelectedItem.Value));
            }
        }

        protected void removeSortProperties_OnClick(object sender, EventArgs e)
        {
            this.Remove(sortPropertiesList);
        }
        #endregion

        #region ManualForumThreadListing
        protected void addManualForumThreadListing_OnClick(object sender, EventArgs e)
        {
            var forumThreadId = 0;

            // Same flow as adding a topic: parse the Id, fetch the thread, add it unless its Id is
            // already listed, then clear the box.
            if (!String.IsNullOrEmpty(manualForumThreadListing.Text) && int.TryParse(manualForumThreadListing.Text, out forumThreadId))
            {
                var forumThread = _forumService.GetForumThread(forumThreadId);
                if (manualForumThreadList.Items.Cast<ListItem>().All(li => li.Value != forumThread.Id.ToString(CultureInfo.InvariantCulture)))
                {
                    manualForumThreadList.Items.Add(new ListItem(forumThread.Title, forumThread.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            manualForumThreadListing.Text = string.Empty;
        }

        protected void manualForumThreadListingUp_OnClick(object sender, EventArgs e)
        {
            this.MoveUp(manualForumThreadList);
        }

        protected void manualForumThreadListingDown_OnClick(object sender, EventArgs e)
        {
            this.MoveDown(manualForumThreadList);
        }

        protected void manualForumThreadListingRemove_OnClick(object sender, EventArgs e)
        {
            this.Remove(manualForumThreadList);
        }
        #endregion
    }
}
