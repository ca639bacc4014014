/*
 * Loads a module instance's saved settings into form controls and writes them back when the dialog
 * saves. OnInit fills the page-module and dependency-type lists first and then reads each saved
 * setting by name, so saved values can select items that already exist. Each setting's Id is kept
 * in a hidden field paired with its control, and OnSave passes that Id, the setting name and the
 * control's current value to AddModuleSettingToCollection. The display settings are an ordered,
 * user-edited list of CategoryDescriptionDisplaySetting codes kept in one string that is split on
 * DelimitingCharacter when loaded.
 */
using System;
using System.Globalization;
using System.Text; 
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Web.UI.Extensions;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class CategoryDetailSettings : DialogSettingBase
    {
        protected DropDownList categoryDescriptionDisplaySettingsDropDown;
        protected Button addDisplaySettings;
        protected ListBox categoryDescriptionDisplaySettingList;
        protected Button moveUpDisplaySetting;
        protected Button moveDownDisplaySetting;
        protected Button removeDisplaySetting;
        /// <summary>
        /// Holds the Id of the loaded CategoryDescriptionDisplaySettings setting so saving
        /// addresses the same record; hdnLength, hdnPageModuleList and hdnProviderConditionType do
        /// the same for their settings.
        /// </summary>
        protected HiddenField categoryDescriptionDisplaySettingsValueHidden;
        protected TextBox txtLength;
        protected HiddenField hdnLength;
        protected RegularExpressionValidator revLength;
        protected DropDownList pageModuleList;
        protected HiddenField hdnPageModuleList;
        protected DropDownList providerConditionType;
        protected HiddenField hdnProviderConditionType;

        /// <summary>
        /// The two lists must be filled before the saved settings are applied, because setting
        /// SelectedValue on a DropDownList that has items raises an exception when no item has that
        /// value.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PopulateModules();
            PopulateDependencyTypes();
            LoadCategoryDescriptionSettings();
        }

        private void LoadCategoryDescriptionSettings()
        {
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "CategoryDescriptionDisplaySettings":
                            PopulateCategoryDescriptionDisplaySettings(setting);
                            break;
                        
                        case "CategoryDescriptionModuleTruncateLength":
                            txtLength.Text = setting.Value;
                            hdnLength.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ProviderModule":
                            hdnPageModuleList.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            // The saved value is a module instance id, so it must match one of the
                            // contentPane modules added by PopulateModules.
                            pageModuleList.SelectedValue = setting.Value;
                            break;
                        case "ProviderCondition":
                            hdnProviderConditionType.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            // The stored value is the enum's integer code, and the list items
                            // carry member names, so the code is cast to the enum and turned back
                            // into its name; for example, a stored "1" selects the member whose
                            // value is 1.
                            providerConditionType.SelectedValue = ((ModuleDependencyType) Convert.ToInt32(setting.Value)).ToString();
                            break;
                    }
                }

                // Runs after the loop and only when Settings is not null.
                LoadCategoryDescriptionDisplaySettings();
            }
        }

        private void LoadCategoryDescriptionDisplaySettings()
        {
            // Cleared first so repeated calls do not add the options twice.
            categoryDescriptionDisplaySettingsDropDown.Items.Clear();
           
            foreach (var value in Enum.GetValues(typeof(CategoryDescriptionDisplaySetting)))
            {
                // Each option's value is the enum's integer code as text, which is the form kept
                // in the saved string; the text comes from the DisplayName extension.
                string settingValue = ((int)value).ToString();
                string settingText = ((CategoryDescriptionDisplaySetting)value).DisplayName();
                categoryDescriptionDisplaySettingsDropDown.Items.Add(new ListItem(settingText, settingValue));
            }
        }

        private void PopulateCategoryDescriptionDisplaySettings(ModuleInstanceSetting setting)
        {
            if (setting != null)
            {
                categoryDescriptionDisplaySettingsValueHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                // Empty pieces, such as one left by a trailing delimiter, are skipped, so the
                // pieces "3", "" and "1" give two list items in that order; each piece must parse
                // as an integer or int.Parse throws.
                string[] categoryDescriptionSettings = setting.Value.Split(DelimitingCharacter);
                foreach (string setSetting in categoryDescriptionSettings)
                {
                    if (!string.IsNullOrEmpty(setSetting))
                    {
                        categoryDescriptionDisplaySettingList.Items.Add(
                            new ListItem(((CategoryDescriptionDisplaySetting)int.Parse(setSetting, CultureInfo.InvariantCulture)).DisplayName(), setSetting));
                    }
                }
            }
        }

        /// <summary>
        /// The only rule checked is that at least one display setting has been added; on failure
        /// the message is shown through NotifyHelper as an error and false is returned.
        /// </summary>
        private bool ValidateSettings()
        {

            bool isValidData = false;
            StringBuilder message = new StringBuilder();

            if (categoryDescriptionDisplaySettingList.Items.Count > 0)
            {
                isValidData = true;
            }
            else
            {
                message.Append("Please Add Display Settings.");
            }

            if (!isValidData)
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
            return isValidData;
        }
        
        protected void AddDisplaySettings_Click(object sender, EventArgs e)
        {
            // Duplicates are detected by display text, not by value, using IsItemAdded.
            if (!IsItemAdded(categoryDescriptionDisplaySettingsDropDown.SelectedItem.Text, categoryDescriptionDisplaySettingList))
            {
                var itemValue = categoryDescriptionDisplaySettingsDropDown.SelectedItem.Value;
                var itemText = categoryDescriptionDisplaySettingsDropDown.SelectedItem.Text;
                if (!string.IsNullOrEmpty(itemText))
                {
                    categoryDescriptionDisplaySettingList.Items.Add(new ListItem(itemText, itemValue));
                }
            }
        }

        protected void MoveUpDisplaySetting_Click(object sender, EventArgs e)
        {
            // Nothing happens when no item is selected or the first one is. With index 2 selected,
            // the item is removed and reinserted at 1, trading places with the item above it.
            if ((categoryDescriptionDisplaySettingList.SelectedIndex != -1) && (categoryDescriptionDisplaySettingList.SelectedIndex != 0))
            {
                int newIndex = categoryDescriptionDisplaySettingList.SelectedIndex - 1;
                ListItem selectedItem = categoryDescriptionDisplaySettingList.Items[categoryDescriptionDisplaySettingList.SelectedIndex];
                categoryDescriptionDisplaySettingList.Items.RemoveAt(categoryDescriptionDisplaySettingList.SelectedIndex);
                categoryDescriptionDisplaySettingList.Items.Insert(newIndex, selectedItem);
            }
        }

        protected void MoveDownDisplaySetting_Click(object sender, EventArgs e)
        {
            // The last item cannot move down. With four items and index 1 selected, newIndex is 2;
            // after RemoveAt leaves three items, inserting at 2 places it after its former
            // neighbour.
            if ((categoryDescriptionDisplaySettingList.SelectedIndex != -1) && (categoryDescriptionDisplaySettingList.SelectedIndex != (categoryDescriptionDisplaySettingList.Items.Count - 1)))
            {
                int newIndex = categoryDescriptionDisplaySettingList.SelectedIndex + 1;
                ListItem selectedItem = categoryDescriptionDisplaySettingList.Items[categoryDescriptionDisplaySettingList.SelectedIndex];
                categoryDescriptionDisplaySettingList.Items.RemoveAt(categoryDescriptionDisplaySettingList.SelectedIndex);
                categoryDescriptionDisplaySettingList.Items.Insert(newIndex, selectedItem);
            }
        }

        protected void RemoveDisplaySetting_Click(object sender, EventArgs e)
        {
            if (categoryDescriptionDisplaySettingList.SelectedIndex != -1)
            {
                categoryDescriptionDisplaySettingList.Items.RemoveAt(categoryDescriptionDisplaySettingList.SelectedIndex);
            }
        }

        public override void OnSave()
        {
            // When validation fails nothing is added to the collection and base.OnSave is not
            // called.
            if (ValidateSettings())
            {
                AddModuleSettingToCollection(categoryDescriptionDisplaySettingsValueHidden.Value, "CategoryDescriptionDisplaySettings", GetControlValue(categoryDescriptionDisplaySettingList));
                AddModuleSettingToCollection(hdnLength.Value, "CategoryDescriptionModuleTruncateLength", txtLength.Text.Trim());
                AddModuleSettingToCollection(hdnPageModuleList.Value, "ProviderModule", pageModuleList.SelectedValue);
                // Reverses the load step: the selected member name is parsed back to the enum and
                // stored as its integer code text.
                AddModuleSettingToCollection(hdnProviderConditionType.Value, "ProviderCondition", Convert.ToInt32(Enum.Parse(typeof(ModuleDependencyType),providerConditionType.SelectedValue)).ToString());
                base.OnSave();
            }
        }

        public override string Title
        {
            get
            {
                return "Category Description";
            }
        }

        private void PopulateModules()
        {
           // Only modules in the "contentPane" pane are offered as providers.
           var modules= GetModulesInPage("contentPane");

           // The empty value lets the provider be left unset, and it is saved as an empty string.
           pageModuleList.Items.Add(new ListItem("- None -", string.Empty));

            foreach (var uiModuleInstance in modules)
            {
                string text = uiModuleInstance.ModuleText;
                // With a title the text reads "Title | ModuleText"; otherwise only ModuleText is
                // shown.
                if (!string.IsNullOrEmpty(uiModuleInstance.Title))
                {
                    text = string.Format("{0} | {1}", uiModuleInstance.Title, uiModuleInstance.ModuleText);
                }
                pageModuleList.Items.Add(new ListItem(text, uiModuleInstance.ModuleInstanceId.ToString(CultureInfo.InvariantCulture)));
            }
        }

        private void PopulateDependencyTypes()
        {
            providerConditionType.DataSource = Enum.GetValues(typeof(ModuleDependencyType));
            providerConditionType.DataBind();
        }
    }
}
