/*
 * Base class for module instance settings dialogs. It loads the instance's settings the first time
 * Settings is read, offers helpers that copy a setting's value into a control and its Id into a
 * hidden field, and offers helpers that turn controls back into strings. A derived dialog queues
 * settings with AddModuleSettingToCollection during its own OnSave and then calls base.OnSave.
 * That sends the whole queue to ModuleService in one call and raises a success event or an error
 * event carrying the DataException message. Flags are stored as the strings "True" and "False",
 * and lists as comma-separated values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public abstract class DialogSettingBase : DialogBase
    {
        private ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();
        /// <summary>
        /// This cache is filled on the first read of Settings. ModuleInstanceId must be set before
        /// then, because the cached collection is not reloaded when the Id changes.
        /// </summary>
        private ModuleInstanceSettingsCollection _settings;
        /// <summary>
        /// Settings queued by AddModuleSettingToCollection collect here until OnSave sends them.
        /// </summary>
        private ModuleInstanceSettingsCollection _saveSettings = new ModuleInstanceSettingsCollection();
        /// <summary>
        /// The comma separates values in GetControlValue(ListBox) and GetSelectedIdList.
        /// </summary>
        protected char DelimitingCharacter
        {
            get { return ','; }
        }
        public int ModuleInstanceId { get; set; }
        public int PageId { get; set; }
        protected ModuleInstanceSettingsCollection Settings
        {
            get
            {
                // If the service returns null, the next read of Settings queries it again.
                if (_settings == null)
                {
                    _settings = _moduleService.GetModuleInstanceSettings(ModuleInstanceId);
                }

                return _settings;
            }
        }
        /// <summary>
        /// Returns null when no setting has the given name. The Show*Setting helpers rely on that
        /// null to leave their controls unchanged.
        /// </summary>
        protected ModuleInstanceSetting GetSetting(string settingName)
        {
            if (Settings.Contains(settingName))
            {
                return Settings[settingName];
            }

            return null;
        }

        /// <summary>
        /// An empty id leaves Id at its default, and a non-empty id must be an integer string or
        /// int.Parse throws. Every queued setting is marked Enabled and is tied to the current
        /// ModuleInstanceId.
        /// </summary>
        protected void AddModuleSettingToCollection(string id, string name, string value)
        {
            var moduleSetting = new ModuleInstanceSetting();

            if (!string.IsNullOrEmpty(id))
                moduleSetting.Id = int.Parse(id, CultureInfo.InvariantCulture);

            moduleSetting.ModuleInstanceId = ModuleInstanceId;
            moduleSetting.Name = name;
            moduleSetting.Value = value;
            moduleSetting.Enabled = true;

            _saveSettings.Add(moduleSetting);
        }
        protected void ShowTextBoxSetting(string settingKey, TextBox txtControl, HiddenField hdnControl)
        {
            ModuleInstanceSetting setting = GetSetting(settingKey);
            if (setting != null)
            {
                txtControl.Text = setting.Value;
                hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive. For example, "true" or "1" leaves the box
        /// unchecked.
        /// </summary>
        protected void ShowCheckBoxSetting(string settingKey, CheckBox chkControl, HiddenField hdnControl)
        {
            ModuleInstanceSetting setting = GetSetting(settingKey);
            if (setting != null)
            {
                if(setting.Value == "True")
                {
                    chkControl.Checked = true;
                }
                else
                {
                    chkControl.Checked = false;
                }

                hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Unlike ShowCheckBoxSetting, a value other than exactly "True" or "False" leaves the
        /// check box unchanged, but the hidden Id is still recorded.
        /// </summary>
        protected void SetCheckBoxState(CheckBox chkControl, HiddenField hdnControl, ModuleInstanceSetting setting)
        {
            if(setting !=null)
            {
                if(setting.Value == "True")
                {
                    chkControl.Checked = true;
                }
                else if(setting.Value =="False")
                {
                    chkControl.Checked = false;
                }

                hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// This writes the same "True"/"False" strings that the Show and Set checkbox helpers read
        /// back.
        /// </summary>
        protected void AddCheckBoxSetting(string settingKey, CheckBox chkControl, HiddenField hdnControl)
        {
            if(chkControl.Checked)
            {
                AddModuleSettingToCollection(hdnControl.Value,settingKey,"True"); 
            }
            else
            {
                AddModuleSettingToCollection(hdnControl.Value, settingKey, "False"); 
            }
        }

        protected string GetCheckBoxState( CheckBox chkControl)
        {
            if (chkControl.Checked)
            {
                return "True";
            }
            return "False";
            
        }

        /// <summary>
        /// _saveSettings is set when the field is created, so this check always passes. Only
        /// DataException is caught and reported through the dialog event, and other exceptions
        /// propagate to the caller.
        /// </summary>
        public override void OnSave()
        {
            if (_saveSettings != null)
            {
                try
                {
                    _moduleService.SaveModuleInstanceSettings(_saveSettings);
                    OnDialogEvent(this, DialogEventResult.Success, "Module settings saved.", true);
                }
                catch (DataException dataException)
                {
                    OnDialogEvent(this, DialogEventResult.Error, "Module settings save failed due to " + dataException.Message);
                }
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return false; }
        }

        /// <summary>
        /// The default applies only when no stored setting exists. In that case the hidden field is
        /// not touched, so a later save passes whatever it already held.
        /// </summary>
        protected void ShowCheckBoxSetting(string settingKey, CheckBox chkControl, HiddenField hdnControl, string defaultValue)
        {
            ModuleInstanceSetting setting = GetSetting(settingKey);
            if (setting != null)
            {
                if (setting.Value == "True")
                {
                    chkControl.Checked = true;
                }
                else
                {
                    chkControl.Checked = false;
                }

                hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                if (defaultValue == "True")
                {
                    chkControl.Checked = true;
                }
                else
                {
                    chkControl.Checked = false;
                }
            }
        }

        /// <summary>
        /// The list is cleared and refilled with every SchemaType value except AggregateOffer. Each
        /// item shows the enum name and uses the numeric value as its value, and the list is then
        /// preselected to Default.
        /// </summary>
        protected void LoadSchemaTypeSettings(DropDownList targetDropdown)
        {
            if (targetDropdown != null)
            {
                targetDropdown.Items.Clear();

                foreach (int value in Enum.GetValues(typeof(SchemaType)))
                {
                    if (value == ((int)SchemaType.AggregateOffer))
                        continue;

                    string schemaTypeID = value.ToString(CultureInfo.InvariantCulture);
                    string schemaTypeName = ((SchemaType)value).ToString();

                    targetDropdown.Items.Add(new ListItem(schemaTypeName, schemaTypeID));
                }

                targetDropdown.SelectedValue = ((int)SchemaType.Default).ToString();
            }
        }

        /// <summary>
        /// The hidden Id is recorded even when the stored value matches no item, and in that case
        /// the current selection stays.
        /// </summary>
        protected void ShowDropdownListSetting(DropDownList targetDropdown, string settingKey, HiddenField hiddenField)
        {
            ModuleInstanceSetting setting = GetSetting(settingKey);
            if (setting != null && targetDropdown != null && hiddenField != null)
            {
                hiddenField.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

                ListItem selectedItem = targetDropdown.Items.FindByValue(setting.Value);

                if (selectedItem != null)
                {
                    targetDropdown.SelectedValue = selectedItem.Value;
                }

            }
        }

        /// <summary>
        /// Takes the page's module instances in the given pane, leaves out this dialog's own
        /// instance, sorts them through the service and drops container modules.
        /// </summary>
        protected UIModuleInstance[] GetModulesInPage(string pane)
        {
            var modules = new ModuleInstanceCollection();
            modules.AddRange(_moduleService.GetModuleInstanceByPageId(PageId).Where(x => x.Pane.Equals(pane) && !(x.Id == ModuleInstanceId)));
            return _moduleService.GetSortedUIModuleInstances(PageId, modules).Where(x => x.IsContainer == false).ToArray();
        }

        protected void SetControlValue(TextBox destinationControl, ModuleInstanceSetting setting, HiddenField hiddenControl)
        {
            if (setting != null && destinationControl != null && hiddenControl != null)
            {
                hiddenControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                destinationControl.Text = setting.Value;
            }
        }

        protected string GetControlValue(TextBox sourceControl)
        {
            string value = string.Empty;
            if (sourceControl != null)
            {
                value = sourceControl.Text;
            }

            return value;
        }

        protected void SetControlValue(DropDownList destinationControl, ModuleInstanceSetting setting, HiddenField hiddenControl)
        {
            if (setting != null && destinationControl != null && hiddenControl != null)
            {
                // The hidden Id is set only when the stored value matches an item, so with no
                // match the hidden field keeps its previous content.
                ListItem selectedItem = destinationControl.Items.FindByValue(setting.Value);

                if (selectedItem != null)
                {
                    hiddenControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                    destinationControl.SelectedValue = selectedItem.Value;
                }
            }
        }

        protected string GetControlValue(DropDownList sourceControl)
        {
            string value = string.Empty;
            if (sourceControl != null)
            {
                value = sourceControl.SelectedValue;
            }

            return value;
        }

        /// <summary>
        /// Item values are joined with commas. For example, items with the values "4", "9" and "12"
        /// give "4,9,12", and an empty list gives an empty string.
        /// </summary>
        protected string GetControlValue(ListBox sourceControl)
        {
            string value = string.Empty;
            if (sourceControl != null)
            {
                foreach (ListItem item in sourceControl.Items)
                {
                    // The test looks at the joined string so far, so an empty first value is not
                    // followed by a comma. For example, items "" and "5" give "5".
                    if (!string.IsNullOrEmpty(value))
                    {
                        value = value + DelimitingCharacter + item.Value;
                    }
                    else
                    {
                        value = item.Value;
                    }
                }
            }

            return value;
        }

        protected void SetControlValue(CheckBox destinationControl, ModuleInstanceSetting setting, HiddenField hiddenControl)
        {
            if (setting != null && destinationControl != null && hiddenControl != null)
            {
                hiddenControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                // Any value other than exactly "True" unchecks the box.
                if (setting.Value == "True")
                {
                    destinationControl.Checked = true;
                }
                else
                {
                    destinationControl.Checked = false;
                }
            }
        }

        protected string GetControlValue(CheckBox sourceControl)
        {
            if (sourceControl != null)
            {
                if (sourceControl.Checked) return "True";
                else return "False";
            }
            else return "False";
        }

        protected void SetControlValue(RadioButtonList destinationControl, ModuleInstanceSetting setting, HiddenField hiddenControl)
        {
            if (setting != null && destinationControl != null && hiddenControl != null)
            {
                hiddenControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                // An empty stored value leaves the current selection, but the hidden Id is still
                // recorded.
                if (!string.IsNullOrEmpty(setting.Value))
                {
                    destinationControl.SelectedValue = setting.Value;
                }
            }
        }

        protected string GetControlValue(RadioButtonList sourceControl)
        {
            string value = string.Empty;
            if (sourceControl != null)
            {
                // Every item is scanned and the value of the last selected item is kept. With no
                // selection the result is an empty string.
                foreach (ListItem lst in sourceControl.Items)
                {
                    if (lst.Selected)
                    {
                        value = lst.Value;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Items are matched on Text. A match also sets a warning message before returning true.
        /// </summary>
        protected bool IsItemAdded(string selectedText, ListBox destinationListBox)
        {
            foreach (ListItem item in destinationListBox.Items)
            {
                if (item.Text == selectedText)
                {
                    NotifyHelper.SetMessage("Item Already Added", "warning");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This compares Text, unlike the int overload in CategoryBrowserSettings, which compares
        /// Value as an Id.
        /// </summary>
        protected bool IsContainListItem(ListBox lstSource, string newItem)
        {
            for (int i = 0; i < lstSource.Items.Count; i++)
            {
                if (lstSource.Items[i].Text == newItem)
                    return true;
            }

            return false;
        }

        protected string GetSelectedIdList(ListBox list)
        {
            // A comma is appended after every value and the trailing one is stripped afterwards.
            // For example, "3" and "7" become "3,7," and then "3,7".
            StringBuilder sb = new StringBuilder();
            foreach (ListItem item in list.Items)
            {
                sb.Append(item.Value);
                sb.Append(DelimitingCharacter);
            }

            var selectedIdList = sb.ToString();
            // An empty list gives "" and is returned as is. A single empty value gives "," with
            // length 1, which is also returned unchanged.
            if (selectedIdList.Length > 1)
            {
                selectedIdList = StringHelper.RemoveEndingCharacter(selectedIdList, DelimitingCharacter);
            }

            return selectedIdList;
        }

        /// <summary>
        /// Adds a "- None -" entry with an empty value first, then each non-container module from
        /// this page's "contentPane" except this instance. The display text is "Title | ModuleText"
        /// when a title exists, and the value is the module instance Id.
        /// </summary>
        protected void PopulateModules(DropDownList pageModuleList)
        {
            var pageModules = GetModulesInPage("contentPane");
            pageModuleList.Items.Add(new ListItem("- None -", string.Empty));
            foreach (var module in pageModules)
            {
                var displayText = module.ModuleText;
                if (!string.IsNullOrEmpty(module.Title))
                    displayText = string.Format("{0} | {1}", module.Title, module.ModuleText);
                pageModuleList.Items.Add(new ListItem(displayText, module.ModuleInstanceId.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Binds the ModuleDependencyType values as the data source, so each item shows the enum
        /// name.
        /// </summary>
        protected void PopulateDependencyTypes(DropDownList providerConditionType)
        {
            providerConditionType.DataSource = Enum.GetValues(typeof(ModuleDependencyType));
            providerConditionType.DataBind();
        }
    }
}
