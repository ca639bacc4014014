/*
 * Loads the product description module's two stored settings into a dialog's controls on init and
 * writes them back on save. In OnInit each entry of Settings is matched by name: the truncate
 * length fills the text box and its id goes to a hidden field, while the hide-when-empty entry is
 * passed to SetCheckBoxState. OnSave hands each hidden id, the setting name and the control's
 * current value to AddModuleSettingToCollection, then calls base.OnSave.
 */
namespace EvlaRix.Platform.ModuleInstanceSettings
{
    using System;

    public class ProductDescriptionSettings : DialogSettingBase
    {
        protected System.Web.UI.WebControls.TextBox txtLength;
        protected System.Web.UI.WebControls.HiddenField hdnLength;
        protected System.Web.UI.WebControls.RegularExpressionValidator revLength;
        protected System.Web.UI.WebControls.CheckBox chkHideWhenEmpty;
        protected System.Web.UI.WebControls.HiddenField hdnHideWhenEmpty;

        public override string Title
        {
            get
            {
                return "Product Description";
            }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (VerticalPlatform.Core.Data.Entities.ModuleInstanceSetting setting in Settings)
                {
                    if (setting.Name == "ProductDescriptionModuleTruncateLength")
                    {
                        txtLength.Text = setting.Value;
                        // The id is kept in a hidden field so it survives the postback and OnSave
                        // can pass it back with the edited value.
                        hdnLength.Value = setting.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (setting.Name == "ProductDescriptionModuleHideWhenEmpty")
                    {
                        SetCheckBoxState(chkHideWhenEmpty, hdnHideWhenEmpty, setting);
                    }
                }
            }
        }
        public override void OnSave()
        {
            // The name strings must match those read in OnInit, or a saved value would not be
            // loaded back. Trim drops surrounding whitespace typed into the box.
            AddModuleSettingToCollection(hdnLength.Value, "ProductDescriptionModuleTruncateLength", txtLength.Text.Trim());
            AddModuleSettingToCollection(hdnHideWhenEmpty.Value, "ProductDescriptionModuleHideWhenEmpty", GetCheckBoxState(chkHideWhenEmpty));

            base.OnSave();
        }
    }
}
