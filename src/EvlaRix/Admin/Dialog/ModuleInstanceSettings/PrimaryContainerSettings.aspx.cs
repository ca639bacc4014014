/*
 * Edits the primary container's two title checkboxes and its schema type. Each control is paired
 * with a hidden field that carries its stored setting through the round trip.
 */
using System;
using System.Web.UI.WebControls;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
   public class PrimaryContainerSettings : DialogSettingBase
   {
      protected CheckBox chkDisplayTitle;
      protected HiddenField hdnDisplayTitle;

      protected CheckBox chkDisplayFirstModuleTitle;
      protected HiddenField hdnDisplayFirstModuleTitle;

      protected DropDownList schemaType;
      protected HiddenField schemaTypeHidden;

      public override string Title
      {
         get
         {
            return "Primary container settings";
         }
      }

      protected override void OnInit(EventArgs e)
      {
         base.OnInit(e);
            // The schema type options must be loaded before ShowDropdownListSetting picks the
            // stored "SchemaType" value from among them.
            LoadSchemaTypeSettings(schemaType);
         // Both title checkboxes are restored with "True" as the final argument, unlike the
         // "False" used by the other dialogs.
         ShowCheckBoxSetting("ContainerDisplayTitle",
             chkDisplayTitle, hdnDisplayTitle, "True");
         ShowCheckBoxSetting("ContainerDisplayFirstModuleTitle",
             chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle, "True");

            ShowDropdownListSetting(schemaType,
            "SchemaType", schemaTypeHidden);
        }

      public override void OnSave()
      {
         AddCheckBoxSetting("ContainerDisplayTitle", chkDisplayTitle, hdnDisplayTitle);
         AddCheckBoxSetting("ContainerDisplayFirstModuleTitle", chkDisplayFirstModuleTitle, hdnDisplayFirstModuleTitle);

            // The schema type goes through the generic call with its hidden field value, while the
            // checkboxes use AddCheckBoxSetting.
            AddModuleSettingToCollection(schemaTypeHidden.Value,
            "SchemaType", schemaType.SelectedValue);

            base.OnSave();
      }
   }
}
