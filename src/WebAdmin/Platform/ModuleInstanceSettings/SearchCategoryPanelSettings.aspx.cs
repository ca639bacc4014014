/*
 * Edits a module instance's search category panel settings in an admin dialog. On init it fills
 * the content-type list, then walks the stored settings by name, restoring each checkbox or the
 * selected content type and keeping per-setting data in a paired hidden field. On save it reads
 * the controls back and queues each value under the same setting name, passing along that hidden
 * field's value, before the base save runs.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{

    public class SearchCategoryPanelSettings : DialogSettingBase
    {
        #region "Fields"

        protected CheckBox chkDisableLocalization;
        protected HiddenField hdnDisableLocalization;

        protected CheckBox enableProgressive;
        protected HiddenField enableProgressiveHidden;

        protected CheckBox chkAppliedFilters;
        protected HiddenField hdnAppliedFilters;

        protected DropDownList contentTypeList;
        protected RequiredFieldValidator contentTypeListValidator;
        protected HiddenField hdnContentType;

        #endregion

        #region "EVENTS"

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The list is filled before the settings loop so that a stored content type can be
            // selected among its items.
            LoadContentTypes();

            // With no stored settings, the controls keep their default state.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting mis in Settings)
                {
                    // Names not matched here are ignored; if a name appears twice, the later
                    // setting's state wins.
                    switch (mis.Name)
                    {
                        case "SearchPanelDisableLocalization":

                            SetCheckBoxState(chkDisableLocalization, hdnDisableLocalization, mis);
                            break;

                        case "SearchPanelEnableProgressive":

                            SetCheckBoxState(enableProgressive, enableProgressiveHidden, mis);
                            break;                        

                        case "SearchPanelContentType":
                            
                            contentTypeList.SelectedValue = mis.Value;
                            // The setting's Id is kept as invariant text so that OnSave can pass
                            // it back with the new value.
                            hdnContentType.Value = mis.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "EnableAppliedFilters":

                            SetCheckBoxState(chkAppliedFilters, hdnAppliedFilters, mis);
                            break;
                    }
                }
            }
        }

        private void LoadContentTypes()
        {
            // Each item shows the enum name and carries the enum's integer as text; OnInit selects
            // the item whose value equals the stored setting value.
            contentTypeList.Items.Add(new ListItem(ContentType.Post.ToString(), (((int)ContentType.Post)).ToString(CultureInfo.CurrentCulture)));
            contentTypeList.Items.Add(new ListItem(ContentType.Review.ToString(), (((int)ContentType.Review)).ToString(CultureInfo.CurrentCulture)));
        }       

        #endregion

        #region "Properties"

        public override string Title
        {
            get
            {
                return "Search Category Panel Settings";
            }
        }
        #endregion

        #region "Dialog Functions"

        public override void OnSave()
        {
            // A "-1" selection queues no content-type setting.
            if (contentTypeList.SelectedValue != "-1")
            {
                AddModuleSettingToCollection(hdnContentType.Value, "SearchPanelContentType", contentTypeList.SelectedValue);
            }

            // Each checkbox is queued whether or not a stored setting was loaded for it, along
            // with whatever its hidden field holds.
            string state = GetCheckBoxState(chkDisableLocalization);
            AddModuleSettingToCollection(hdnDisableLocalization.Value, "SearchPanelDisableLocalization", state);

            string epState = GetCheckBoxState(enableProgressive);
            AddModuleSettingToCollection(enableProgressiveHidden.Value, "SearchPanelEnableProgressive", epState);

            string cfState = GetCheckBoxState(chkAppliedFilters);
            AddModuleSettingToCollection(hdnAppliedFilters.Value, "EnableAppliedFilters", cfState);

            // The base save runs last, after every setting has been queued.
            base.OnSave();
        }

        #endregion
    }
}
