/*
 * Loads and saves the title and the message of a password-protected module, both as plain text
 * boxes. The controls and the hidden fields holding the setting Ids are filled only on the first
 * request. OnSave passes each hidden Id, the setting name and the text box value to
 * AddModuleSettingToCollection, then calls the base save.
 */
using System;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class PasswordProtectedSettings : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // On a postback the text boxes keep what the user posted. The hidden fields keep their
            // posted Ids, so the Ids still reach OnSave without reloading.
            if (!IsPostBack)
            {
                if(Settings != null)
                {
                    foreach (ModuleInstanceSetting setting in Settings)
                    {
                        switch (setting.Name)
                        {
                            case "PasswordProtectedMessage":
                            {
                                txtMessage.Text = setting.Value;
                                hdnMessage.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            }
                            break;

                            case "PasswordProtectedTitle":
                            {
                                txtTitle.Text = setting.Value;
                                hdnTitle.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    }
                }
            }
        }

        public override void OnSave()
        {
            // Both values are saved as entered, including empty text.
            AddModuleSettingToCollection(hdnMessage.Value, "PasswordProtectedMessage", txtMessage.Text);
            AddModuleSettingToCollection(hdnTitle.Value, "PasswordProtectedTitle", txtTitle.Text);

            base.OnSave();
        }

        public override string Title
        {
            get { return "Password Protected"; }
        }
    }
}
