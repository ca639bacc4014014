/*
 * Builds the settings dialog for an accordion container. OnInit first loads the schema type
 * choices. It then fills three checkboxes and the schema dropdown from stored settings, and each
 * of these controls is paired with a hidden field. OnSave hands the same keys, controls and hidden
 * fields back to the base class's collection helpers, then calls base.OnSave.
 */
using System;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class AccordionContainerSettings : DialogSettingBase
    {
        public override string Title
        {
            get
            {
                return "Accordion container settings";
            }
        }

        #region PAGE EVENTS

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Schema type items are loaded into the dropdown before ShowDropdownListSetting runs
            // against it further down.
            LoadSchemaTypeSettings(schemaType);
            ShowCheckBoxSetting("ContainerDisplayTitle", chkDisplayTitle, hdnDisplayTitle, "True");
            ShowCheckBoxSetting("ContainerDisplayFirstModuleTitle", chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle, "True");
            ShowCheckBoxSetting("ContainerPersistSelecteItem", chkPersistItem, hdnPersistItem, "False");
            ShowDropdownListSetting(schemaType, "SchemaType", schemaTypeHidden);
        }

        public override void OnSave()
        {
            AddCheckBoxSetting("ContainerDisplayTitle", chkDisplayTitle, hdnDisplayTitle);
            AddCheckBoxSetting("ContainerDisplayFirstModuleTitle", chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle);
            AddCheckBoxSetting("ContainerPersistSelecteItem", chkPersistItem, hdnPersistItem);
            AddModuleSettingToCollection(schemaTypeHidden.Value, "SchemaType", schemaType.SelectedValue);
            base.OnSave();
        }

        #endregion PAGE EVENTS
    }
}
