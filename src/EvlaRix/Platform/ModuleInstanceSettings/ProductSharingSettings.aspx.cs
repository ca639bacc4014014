/*
 * Edits product sharing settings: three share flags held as check boxes, and a Facebook app id
 * typed into a text box. OnInit applies each flag through SetCheckBoxState and copies the app id
 * and its setting Id into a text box and a hidden field. OnSave writes each flag through
 * AddCheckBoxSetting, which takes the setting name, the check box and its hidden field. The app
 * id, being text, goes straight to AddModuleSettingToCollection, and then the base save runs.
 */
#region

using System;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web;

#endregion

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductSharingSettings
        : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "ShareViaEmail":
                            SetCheckBoxState(ShareViaEmail, hiddenShareViaEmail, setting);
                            break;
                        case "ShareOnTwitter":
                            SetCheckBoxState(ShareOnTwitter, hiddenShareOnTwitter, setting);
                            break;
                        case "ShareOnFacebook":
                            SetCheckBoxState(ShareOnFacebook, hiddenShareOnFacebook, setting);
                            break;
                        case "FacebookAppId":
                            FacebookAppIdValue.Text = setting.Value;
                            hiddenFacebookAppId.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        // Settings with other names are ignored, so unrelated settings do not
                        // touch these controls.
                        default:
                            break;
                    }
                }
            }
        }

        public override String Title
        {
            get { return "Product Sharing"; }
        }

        public override void OnSave()
        {
            // The names passed here must match the case labels in OnInit for saved flags to show
            // again.
            AddCheckBoxSetting("ShareViaEmail", ShareViaEmail, hiddenShareViaEmail);
            AddCheckBoxSetting("ShareOnTwitter", ShareOnTwitter, hiddenShareOnTwitter);
            AddCheckBoxSetting("ShareOnFacebook", ShareOnFacebook, hiddenShareOnFacebook);
            // The app id is saved exactly as typed, with no trimming or format check.
            AddModuleSettingToCollection(hiddenFacebookAppId.Value, "FacebookAppId", FacebookAppIdValue.Text);

            base.OnSave();
        }
    }
}
