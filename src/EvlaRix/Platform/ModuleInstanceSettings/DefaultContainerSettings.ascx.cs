/*
 * Lets an admin edit a module instance's container options: whether to show the container title,
 * whether to show the first module's title, and a schema type picked from a list. OnInit fills the
 * schema list first, then puts each stored value into its control and the matching hidden field.
 * OnSave hands the three current values back to the base class and only then calls base.OnSave.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class DefaultContainerSettings : DialogSettingBase
    {
        #region Controls

        protected CheckBox chkDisplayTitle;
        protected HiddenField hdnDisplayTitle;
        protected CheckBox chkDisplayFirstModuleTitle;
        protected HiddenField hdnDisplayFirstModuleTitle;
        protected DropDownList schemaType;
        protected HiddenField schemaTypeHidden;

        #endregion Controls

        public override string Title
        {
            get
            {
                return "Default container settings";
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The list is filled before ShowDropdownListSetting runs further down, so the stored
            // schema value can be found among its items and selected.
            LoadSchemaTypeSettings(schemaType);
            ShowCheckBoxSetting(ModuleInstanceSettingName.ContainerDisplayTitle, chkDisplayTitle, hdnDisplayTitle, "True");
            ShowCheckBoxSetting(ModuleInstanceSettingName.ContainerDisplayFirstModuleTitle, chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle, "True");
            ShowDropdownListSetting(schemaType, ModuleInstanceSettingName.SchemaType, schemaTypeHidden);
        }

        public override void OnSave()
        {
            AddCheckBoxSetting(ModuleInstanceSettingName.ContainerDisplayTitle, chkDisplayTitle, hdnDisplayTitle);
            AddCheckBoxSetting(ModuleInstanceSettingName.ContainerDisplayFirstModuleTitle, chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle);
            // The schema type goes through the generic method: the hidden field's value is the
            // first argument and the list's selected value is the setting value.
            AddModuleSettingToCollection(schemaTypeHidden.Value, ModuleInstanceSettingName.SchemaType, schemaType.SelectedValue);
            // Runs after all three settings have been added, so the base save receives the
            // complete collection.
            base.OnSave();
        }
    }
}
