/*
 * Edits a search result container's schema type and its two title-display check boxes. OnInit runs
 * on every request: it loads the schema type list first and then hands the same list to the helper
 * for the saved value. OnSave writes each value back with its hidden setting Id before
 * base.OnSave.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SearchResultContainerSettings : DialogSettingBase
    {
        public override string Title => "Search result container settings";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            LoadSchemaTypeSettings(schemaType);
            // Both title check boxes pass bool.TrueString as the last argument.
            ShowCheckBoxSetting(ModuleSettingItem.ContainerDisplayTitle.ToString(), chkDisplayTitle, hdnDisplayTitle, bool.TrueString);
            ShowCheckBoxSetting(ModuleSettingItem.ContainerDisplayFirstModuleTitle.ToString(), chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle, bool.TrueString);
            ShowDropdownListSetting(schemaType, ModuleSettingItem.SchemaType.ToString(), schemaTypeHidden);
        }

        public override void OnSave()
        {
            AddCheckBoxSetting(ModuleSettingItem.ContainerDisplayTitle.ToString(), chkDisplayTitle, hdnDisplayTitle);
            AddCheckBoxSetting(ModuleSettingItem.ContainerDisplayFirstModuleTitle.ToString(), chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle);
            AddModuleSettingToCollection(schemaTypeHidden.Value, ModuleSettingItem.SchemaType.ToString(), schemaType.SelectedValue);
            base.OnSave();
        }
    }
}
