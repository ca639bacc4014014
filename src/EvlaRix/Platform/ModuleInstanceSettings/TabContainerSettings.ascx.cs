/*
 * Edits a tab container's schema type, four display check boxes and a header quote. OnInit runs on
 * every request: it loads the schema type list and fills each control and hidden Id field from the
 * saved settings. It then calls DisplayDependentSettings so the quote's visibility follows the
 * vertical-headers check box, and the check box's change handler repeats that call. OnSave writes
 * all six values back before base.OnSave.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class TabContainerSettings : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadSchemaTypeSettings(schemaType);
            ShowCheckBoxSetting(ModuleSettingItem.ContainerDisplayTitle.ToString(), chkDisplayTitle, hdnDisplayTitle, bool.TrueString);
            ShowCheckBoxSetting(ModuleSettingItem.ContainerDisplayFirstModuleTitle.ToString(), chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle, bool.TrueString);
            // Persist-selected-item and vertical headers pass bool.FalseString, whereas the two
            // title check boxes pass bool.TrueString.
            ShowCheckBoxSetting(ModuleSettingItem.ContainerPersistSelecteItem.ToString(), chkPersistItem, hdnPersistItem, bool.FalseString);
            ShowCheckBoxSetting(ModuleSettingItem.ShowVerticalTabHeader.ToString(), chkVerticalHeaders, hdnVerticalHeaders, bool.FalseString);
            ShowDropdownListSetting(schemaType, ModuleSettingItem.SchemaType.ToString(), schemaTypeHidden);
            ShowTextBoxSetting(ModuleSettingItem.TabContainerHeaderQuote.ToString(), txtHeaderQuote, hdnHeaderQuote);
            DisplayDependentSettings();
        }

        private void DisplayDependentSettings()
        {
            // The quote is hidden first and shown only when vertical headers are checked, so every
            // call leaves its visibility matching the check box.
            lblHeaderQuote.Visible = false;
            txtHeaderQuote.Visible = false;

            if (chkVerticalHeaders.Checked)
            {
                lblHeaderQuote.Visible = true;
                txtHeaderQuote.Visible = true;
            }
        }

        public override string Title => "Tab container settings";

        public override void OnSave()
        {
            AddCheckBoxSetting(ModuleSettingItem.ContainerDisplayTitle.ToString(), chkDisplayTitle, hdnDisplayTitle);
            AddCheckBoxSetting(ModuleSettingItem.ContainerDisplayFirstModuleTitle.ToString(), chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle);
            AddCheckBoxSetting(ModuleSettingItem.ContainerPersistSelecteItem.ToString(), chkPersistItem, hdnPersistItem);
            AddCheckBoxSetting(ModuleSettingItem.ShowVerticalTabHeader.ToString(), chkVerticalHeaders, hdnVerticalHeaders);
            AddModuleSettingToCollection(schemaTypeHidden.Value, ModuleSettingItem.SchemaType.ToString(), schemaType.SelectedValue);
            // The quote is saved, trimmed, whether or not it is visible.
            AddModuleSettingToCollection(hdnHeaderQuote.Value, ModuleSettingItem.TabContainerHeaderQuote.ToString(),txtHeaderQuote.Text.Trim());
            base.OnSave();
        }

        protected void chkVerticalHeaders_checkedChange(object sender, EventArgs e)
        {
            DisplayDependentSettings();
        }
    }
}
