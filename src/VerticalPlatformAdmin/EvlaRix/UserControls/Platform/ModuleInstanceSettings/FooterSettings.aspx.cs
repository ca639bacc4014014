/*
 * Edits the FooterText setting. OnInit copies the stored value into txtFooterText and the
 * setting's Id into hdnFooterText, and OnSave passes that Id and the current text to
 * AddModuleSettingToCollection before base.OnSave.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class FooterSettings : DialogSettingBase
    {
        protected TextBox txtFooterText;
        protected HiddenField hdnFooterText;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            var setting = GetSetting("FooterText");

            // With no stored setting, both controls keep their defaults.
            if (setting != null)
            {
                txtFooterText.Text = setting.Value;
                hdnFooterText.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override string Title
        {
            get { return "Footer"; }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnFooterText.Value, "FooterText", txtFooterText.Text);

            base.OnSave();
        }
    }
}
