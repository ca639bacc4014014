/*
 * Edits the settings of a provider container: five flags held as check boxes, each paired with a
 * hidden field, and a schema type chosen from a drop-down list. OnInit loads the schema type list,
 * applies each flag through ShowCheckBoxSetting and then selects the stored schema type. OnSave
 * writes the flags through AddCheckBoxSetting under the same names, and sends the schema type
 * straight to AddModuleSettingToCollection before the base save.
 */
namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProviderContainerSettings
        : DialogSettingBase
    {
        public override string Title
        {
            get { return "Provider container settings"; }
        }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            // This runs on the schemaType list before ShowDropdownListSetting chooses a stored
            // value on that same list.
            LoadSchemaTypeSettings(schemaType);
            // The last argument is "True" for the two title flags and "False" for the other three.
            ShowCheckBoxSetting("ContainerDisplayTitle", chkDisplayTitle, hdnDisplayTitle, "True");
            ShowCheckBoxSetting("ContainerDisplayFirstModuleTitle", chkDisplayFirstModuleTitle,
                hdnDisplayFirstModuleTitle, "True");
            // "ContainerPersistSelecteItem" is spelled the same way in OnSave, and the two must
            // keep matching.
            ShowCheckBoxSetting("ContainerPersistSelecteItem", chkPersistItem, hdnPersistItem, "False");
            ShowCheckBoxSetting("IsAnalyticProviderContainer", isAnalyticsProviderContainerCheckBox,
                isAnalyticsProviderHiddenField, "False");
            ShowCheckBoxSetting("IsTitleProviderContainer", isTitleProviderContainerCheckBox,
                isTitleProviderContainerHiddenField, "False");
            ShowDropdownListSetting(schemaType, "SchemaType", schemaTypeHidden);
        }

        public override void OnSave()
        {
            AddCheckBoxSetting("ContainerDisplayTitle", chkDisplayTitle, hdnDisplayTitle);
            AddCheckBoxSetting("ContainerDisplayFirstModuleTitle", chkDisplayFirstModuleTitle,
                hdnDisplayFirstModuleTitle);
            AddCheckBoxSetting("ContainerPersistSelecteItem", chkPersistItem, hdnPersistItem);
            AddCheckBoxSetting("IsAnalyticProviderContainer", isAnalyticsProviderContainerCheckBox,
                isAnalyticsProviderHiddenField);
            AddCheckBoxSetting("IsTitleProviderContainer", isTitleProviderContainerCheckBox,
                isTitleProviderContainerHiddenField);

            // Here the hidden field value is passed as the first argument, as in the other files,
            // together with the selected value as it stands.
            AddModuleSettingToCollection(schemaTypeHidden.Value, "SchemaType", schemaType.SelectedValue);

            base.OnSave();
        }
    }
}
