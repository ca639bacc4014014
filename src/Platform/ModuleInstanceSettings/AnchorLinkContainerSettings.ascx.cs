/*
 * Settings dialog for an anchor-link container with two checkboxes and a schema type dropdown.
 * OnInit loads the schema type items into the dropdown, then shows the stored values. OnSave
 * writes the same setting keys back through the base helpers, passing each control's paired hidden
 * field, before calling base.OnSave.
 */
using System;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class AnchorLinkContainerSettings : DialogSettingBase
    {

        #region Overrided Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadSchemaTypeSettings(schemaTypeDropdown);
            ShowCheckBoxSetting("ContainerDisplayTitle", displayTitleCheck, displayTitleHidden, "True");
            ShowCheckBoxSetting("ContainerDisplayFirstModuleTitle", displayFirstModuleTitleCheck, displayFirstModuleTitleHidden, "True");
            // Runs after LoadSchemaTypeSettings, so the dropdown already holds its items.
            ShowDropdownListSetting(schemaTypeDropdown, "SchemaType", schemaTypeHidden);
        }

        public override string Title
        {
            get
            {
                return "AnchorLink container settings";
            }
        }

        public override void OnSave()
        {
            AddCheckBoxSetting("ContainerDisplayTitle", displayTitleCheck, displayTitleHidden);
            AddCheckBoxSetting("ContainerDisplayFirstModuleTitle", displayFirstModuleTitleCheck, displayFirstModuleTitleHidden);
            AddModuleSettingToCollection(schemaTypeHidden.Value, "SchemaType", schemaTypeDropdown.SelectedValue);
            base.OnSave();
        }

        #endregion Overrided Methods
    }
}
