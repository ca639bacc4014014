/*
 * Edits two settings: the provider module, picked from a list filled by PopulateModules, and the
 * provider condition, a ModuleDependencyType chosen by name. OnInit fills both lists, then
 * restores any saved values and keeps each saved setting's Id in a hidden field. OnSave sends
 * these back through AddModuleSettingToCollection.
 */
using VerticalPlatform.Core.Data.Entities;
using System;
using System.Globalization;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class PrebuiltGuidedBrowseIndexSettings : DialogSettingBase
    {
        #region Properties
        public override string Title
        {
            get { return "Prebuild Guided Browse Index Settings"; }
        }
        #endregion

        #region Events
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            PopulateModules(pageModuleList);
            PopulateDependencyTypes(providerConditionType);

            // Unlike FeaturedVendorArticlesSettings, there is no IsPostBack check, so saved values
            // are restored on every request.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting moduleSetting in Settings)
                {
                    switch (moduleSetting.Name)
                    {
                        case "ProviderModule":
                            hdnPageModuleList.Value = moduleSetting.Id.ToString(CultureInfo.InvariantCulture);
                            pageModuleList.SelectedValue = moduleSetting.Value;
                            break;
                        case "ProviderCondition":
                            hdnProviderConditionType.Value = moduleSetting.Id.ToString(CultureInfo.InvariantCulture);
                            // The condition is stored as the enum's integer; for a stored "2", the
                            // value is cast to ModuleDependencyType and its name is selected in
                            // the list.
                            providerConditionType.SelectedValue = ((ModuleDependencyType)Convert.ToInt32(moduleSetting.Value)).ToString();
                            break;
                    }
                }
            }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnPageModuleList.Value, "ProviderModule", pageModuleList.SelectedValue);
            // Reverses the load: the selected enum name is parsed back to ModuleDependencyType and
            // saved as its integer in invariant form.
            AddModuleSettingToCollection(hdnProviderConditionType.Value, "ProviderCondition", Convert.ToInt32(ModuleDependencyType.Parse(typeof(ModuleDependencyType), providerConditionType.SelectedValue)).ToString(CultureInfo.InvariantCulture));

            base.OnSave();
        }
        #endregion
    }
}
