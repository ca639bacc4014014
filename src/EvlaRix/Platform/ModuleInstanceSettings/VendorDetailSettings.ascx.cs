/*
 * Edits vendor detail display options: three check boxes and five social link texts. On every
 * request, OnInit walks Settings and uses SetCheckBoxState to set each of the three check boxes
 * and its hidden Id from the matching setting, then loads the link texts. When Settings is null,
 * none of these steps run. OnSave writes all eight values back, each paired with its hidden
 * setting Id, before base.OnSave.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class VendorDetailSettings : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);


            // The five link text boxes are loaded inside this null check, so when there are no
            // settings they are left unfilled.
            if (Settings != null)
            {
                foreach (var setting in Settings)
                {
                    // Setting names not listed here are ignored. A repeated name is applied again,
                    // so the last entry decides.
                    switch (setting.Name)
                    {
                        case ModuleSettingItem.VendorDetailShowCountryNameForLocalOffice:
                            SetCheckBoxState(chkDisplayCountryName, hdnDisplayCountryName, setting);
                            break;
                        case ModuleSettingItem.DisplayAllVendorContactDetails:
                            SetCheckBoxState(DisplayAllContactDetails, hdnDisplayAllContactDetails, setting);
                            break;
                        case ModuleSettingItem.DisplayProductCategories:
                            SetCheckBoxState(DisplayProductCategories, hdnDisplayProductCategories, setting);
                            break;
                    }
                }

                ShowTextBoxSetting(ModuleSettingItem.VendorDetailFacebookText, FacebookLinkText, HiddenFacebookLinkText);
                ShowTextBoxSetting(ModuleSettingItem.VendorDetailTwitterText, TwitterLinkText, HiddenTwitterLinkText);
                ShowTextBoxSetting(ModuleSettingItem.VendorDetailLinkedInText, LinkedInLinkText, HiddenLinkedInLinkText);
                ShowTextBoxSetting(ModuleSettingItem.VendorDetailGooglePlusText, GooglePlusLinkText, HiddenGooglePlusLinkText);
                ShowTextBoxSetting(ModuleSettingItem.VendorDetailYouTubeText, YouTubeLinkText, HiddenYouTubeLinkText);
            }
        }

        public override void OnSave()
        {
            // Check box values are saved whether or not Settings had a matching entry, using
            // whatever Id the paired hidden field holds.
            AddCheckBoxSetting(ModuleSettingItem.VendorDetailShowCountryNameForLocalOffice, chkDisplayCountryName, hdnDisplayCountryName);
            AddCheckBoxSetting(ModuleSettingItem.DisplayAllVendorContactDetails, DisplayAllContactDetails, hdnDisplayAllContactDetails);
            AddCheckBoxSetting(ModuleSettingItem.DisplayProductCategories, DisplayProductCategories, hdnDisplayProductCategories);
            // Link texts are saved as typed, without the trimming that other settings dialogs
            // apply.
            AddModuleSettingToCollection(HiddenFacebookLinkText.Value, ModuleSettingItem.VendorDetailFacebookText, FacebookLinkText.Text);
            AddModuleSettingToCollection(HiddenTwitterLinkText.Value, ModuleSettingItem.VendorDetailTwitterText , TwitterLinkText.Text);
            AddModuleSettingToCollection(HiddenLinkedInLinkText.Value, ModuleSettingItem.VendorDetailLinkedInText, LinkedInLinkText.Text);
            AddModuleSettingToCollection(HiddenYouTubeLinkText.Value, ModuleSettingItem.VendorDetailYouTubeText, YouTubeLinkText.Text);
            AddModuleSettingToCollection(HiddenGooglePlusLinkText.Value, ModuleSettingItem.VendorDetailGooglePlusText, GooglePlusLinkText.Text);
            base.OnSave();
        }

        public override string Title => "Vendor Detail";
    }
}
