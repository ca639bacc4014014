/*
 * Edits four settings of a horizontal search category panel: two flags held as check boxes, a
 * provider module picked from the modules in the page's "contentPane" pane, and a provider
 * condition picked from the ModuleDependencyType values. OnInit fills both drop-down lists first
 * and only then applies the stored settings. The condition is stored as the enum's integer but
 * shown by member name, so OnInit and OnSave convert between the two forms. Each setting's Id
 * rides in a hidden field from OnInit to OnSave.
 */
#region

using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web;

#endregion

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class HorizontalSearchCategoryPanelSettings
        : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Both lists have to be filled before the loop below, because setting SelectedValue
            // chooses among items that already exist.
            PopulateModules();

            PopulateDependencyTypes();

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "SearchPanelDisableLocalization":

                            SetCheckBoxState(chkDisableLocalization, hdnDisableLocalization, setting);

                            break;

                        case "SearchPanelEnableProgressive":
                        {
                            SetCheckBoxState(enableProgressive, enableProgressiveHidden, setting);
                        }
                            break;

                        case "ProviderModule":

                            hdnPageModuleList.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            // The stored value has to be one of the listed module instance ids or
                            // the empty value of the "- None -" item, since a SelectedValue
                            // missing from the items is rejected with ArgumentOutOfRangeException.
                            pageModuleList.SelectedValue = (setting.Value);

                            break;

                        case "ProviderCondition":

                            hdnProviderConditionType.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

                            // We store the ModuleDependencyType enum value in the setting Value
                            // so we need to convert it to the corresponding string.
                            providerConditionType.SelectedValue =
                                ( (ModuleDependencyType) Convert.ToInt32(setting.Value) ).ToString();

                            break;
                    }
                }
            }
        }

        public override string Title
        {
            get { return "Horizontal Search Category Panel Settings"; }
        }

        /// <summary>
        /// OnSave undoes the OnInit conversion for ProviderCondition. Enum.Parse turns the selected
        /// member name back into a ModuleDependencyType, and Convert.ToInt32 turns that into its
        /// integer, which is then saved as text. A member whose underlying value is 3 is therefore
        /// saved as "3".
        /// </summary>
        public override void OnSave()
        {
            String disableLocalization = GetCheckBoxState(chkDisableLocalization);

            AddModuleSettingToCollection(hdnDisableLocalization.Value, "SearchPanelDisableLocalization",
                disableLocalization);

            String enableProgressiveValue = GetCheckBoxState(enableProgressive);

            AddModuleSettingToCollection(enableProgressiveHidden.Value, "SearchPanelEnableProgressive",
                enableProgressiveValue);

            // Page Module
            AddModuleSettingToCollection(hdnPageModuleList.Value, "ProviderModule", pageModuleList.SelectedValue);

            // Condition Type
            AddModuleSettingToCollection(hdnProviderConditionType.Value, "ProviderCondition",
                ( Convert.ToInt32(
                        Enum.Parse(typeof( ModuleDependencyType ), providerConditionType.SelectedValue) ) )
                    .ToString());

            base.OnSave();
        }

        private void PopulateModules()
        {
            // The list holds only the modules returned for the "contentPane" pane.
            UIModuleInstance[] modules = GetModulesInPage("contentPane");

            // The leading item has an empty value, so picking it saves ProviderModule as an empty
            // string.
            pageModuleList.Items.Add(new ListItem("- None -", String.Empty));

            foreach (UIModuleInstance uiModuleInstance in modules)
            {
                String moduleInstanceText = uiModuleInstance.ModuleText;

                // The label is "Title | ModuleText" when a title exists. A title of "Specs" with
                // module text "Table" shows "Specs | Table"; with an empty title only "Table"
                // shows.
                if (!String.IsNullOrEmpty(uiModuleInstance.Title))
                {
                    moduleInstanceText = String.Format("{0} | {1}", uiModuleInstance.Title,
                        uiModuleInstance.ModuleText);
                }

                // The value uses invariant culture so it matches the ids that OnInit assigns to
                // SelectedValue.
                pageModuleList.Items.Add(new ListItem(moduleInstanceText,
                    uiModuleInstance.ModuleInstanceId.ToString(CultureInfo.InvariantCulture)));
            }
        }

        private void PopulateDependencyTypes()
        {
            // populate the dependency types in the enum
            providerConditionType.DataSource = Enum.GetValues(typeof( ModuleDependencyType ));
            // Binding the raw enum values without a text or value field makes each item's text and
            // value the member name from ToString, which is why conversion is needed on load and
            // save.
            providerConditionType.DataBind();
        }
    }
}
