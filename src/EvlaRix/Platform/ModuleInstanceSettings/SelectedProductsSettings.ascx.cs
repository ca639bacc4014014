/*
 * Edits the selected-products module's header text, selection prompt and clear-all button flag.
 * OnInit loads each saved setting into its control and hidden Id field, and OnSave writes them
 * back before base.OnSave.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SelectedProductsSettings : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ShowTextBoxSetting(ModuleSettingItem.SelectedProductsTitle.ToString(), txtHeader, hdnHeader); 
            ShowTextBoxSetting(ModuleSettingItem.SelectedProductsSelectPrompt.ToString(), promptText, promptHidden);
            ShowCheckBoxSetting(ModuleSettingItem.SelectedProductsEnableClearAllButton.ToString(), enableClearAllButton, enableClearAllHidden);
        }

        public override string Title => "Selected Products";

        public override void OnSave()
        {
          // Text values are trimmed, so "  Compare  " is saved as "Compare". The check box is
          // saved through bool.ToString, giving "True" or "False".
          AddModuleSettingToCollection(hdnHeader.Value,  ModuleSettingItem.SelectedProductsTitle.ToString(),         txtHeader.Text.Trim());
          AddModuleSettingToCollection(promptHidden.Value, ModuleSettingItem.SelectedProductsSelectPrompt.ToString(), promptText.Text.Trim());
          AddModuleSettingToCollection(enableClearAllHidden.Value, ModuleSettingItem.SelectedProductsEnableClearAllButton.ToString(), enableClearAllButton.Checked.ToString());
          base.OnSave();
        }
    }
}
