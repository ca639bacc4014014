/*
 * Edits the content sharing options of a module instance: eight on/off options shown as check
 * boxes, the content type to share and a sharing text. OnInit fills the content type list on the
 * first request and then, on every request, copies each stored setting into its control together
 * with its hidden field. OnSave writes all ten setting names back, the check boxes through
 * AddCheckBoxSetting and the other two through AddModuleSettingToCollection, and ends with
 * base.OnSave.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class ContentSharingSettings : DialogSettingBase
    {
        protected DropDownList contentTypesList;
        protected HiddenField contentTypeListHidden;

        /// <summary>
        /// Each control below is passed with the hidden field that follows it to the load and save
        /// helpers. For the two settings that are not check boxes, the hidden field holds the
        /// stored setting's Id.
        /// </summary>
        protected CheckBox enableGetCurrentUrl;
        protected HiddenField hiddenEnableGetCurrentUrl;
        
        protected CheckBox enablePrint;
        protected HiddenField hiddenEnablePrint;

        protected CheckBox enableComment;
        protected HiddenField hiddenEnableComment;

        protected CheckBox shareViaEmail;
        protected HiddenField hiddenShareViaEmail;

        protected CheckBox shareOnLinkedin;
        protected HiddenField hiddenShareOnLinkedin;

        protected CheckBox shareOnTwitter;
        protected HiddenField hiddenShareOnTwitter;

        protected CheckBox shareOnFacebook;
        protected HiddenField hiddenShareOnFacebook;

        protected CheckBox likeOnFacebook;
        protected HiddenField hiddenLikeOnFacebook;

        protected TextBox contextShareTextValue;
        protected HiddenField hiddenContextShareText;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Content types are added before the settings loop so that, on the first request, the
            // stored SharingContentType value matches an existing item when it is selected.
            if (!IsPostBack)
            {
                LoadContentTypes();
            }

            // This loop also runs on postbacks. In the ASP.NET page cycle, posted form values are
            // applied after OnInit, so the user's edits override the stored values.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        // Every check box setting goes through SetCheckBoxState with its check box
                        // and hidden field. The names matched here must be the same ones given to
                        // AddCheckBoxSetting in OnSave.
                        case "EnablePrint":
                            SetCheckBoxState(enablePrint, hiddenEnablePrint, setting);
                            break;
                        case "EnableComment":
                            SetCheckBoxState(enableComment, hiddenEnableComment, setting);
                            break;
                        case "ShareViaEmail":
                            SetCheckBoxState(shareViaEmail, hiddenShareViaEmail, setting);
                            break;
                        case "ShareOnLinkedin":
                            SetCheckBoxState(shareOnLinkedin, hiddenShareOnLinkedin, setting);
                            break;
                        case "ShareOnTwitter":
                            SetCheckBoxState(shareOnTwitter, hiddenShareOnTwitter, setting);
                            break;
                        case "ShareOnFacebook":
                            SetCheckBoxState(shareOnFacebook, hiddenShareOnFacebook, setting);
                            break;
                        case "LikeOnFacebook":
                            SetCheckBoxState(likeOnFacebook, hiddenLikeOnFacebook, setting);
                            break;
                        case "SharingContentType":
                            // The stored value is a ContentType integer string, the same form
                            // LoadContentTypes uses for item values.
                            contentTypesList.SelectedValue = setting.Value;
                            contentTypeListHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ContentSharingText":
                            contextShareTextValue.Text = setting.Value;
                            hiddenContextShareText.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "EnableGetCurrentUrl":
                            SetCheckBoxState(enableGetCurrentUrl, hiddenEnableGetCurrentUrl, setting);
                            break;
                    }
                }
            }
        }

        public override void OnSave()
        {
          
            // These names are the same strings matched in OnInit. A name spelled differently here
            // would be saved but never read back into its control.
            AddCheckBoxSetting("EnablePrint",enablePrint,hiddenEnablePrint);
            AddCheckBoxSetting("EnableComment",enableComment,hiddenEnableComment);
            AddCheckBoxSetting("ShareViaEmail", shareViaEmail, hiddenShareViaEmail);
            AddCheckBoxSetting("ShareOnLinkedin", shareOnLinkedin, hiddenShareOnLinkedin);
            AddCheckBoxSetting("ShareOnTwitter", shareOnTwitter, hiddenShareOnTwitter);
            AddCheckBoxSetting("ShareOnFacebook", shareOnFacebook, hiddenShareOnFacebook);
            AddCheckBoxSetting("LikeOnFacebook", likeOnFacebook, hiddenLikeOnFacebook);
            
            AddModuleSettingToCollection(contentTypeListHidden.Value, "SharingContentType", contentTypesList.SelectedValue);
            // The sharing text is stored exactly as typed, without trimming.
            AddModuleSettingToCollection(hiddenContextShareText.Value, "ContentSharingText", contextShareTextValue.Text);
            AddCheckBoxSetting("EnableGetCurrentUrl", enableGetCurrentUrl, hiddenEnableGetCurrentUrl);
            
            base.OnSave();
        }

        public override string Title
        {
            get
            {
                return "Content Sharing";
            }
        }

        /// <summary>
        /// Adds the seven shareable content types, each with its name from EnumHelper as text and
        /// its ContentType integer as value; only these types can be selected.
        /// </summary>
        public void LoadContentTypes()
        {
            contentTypesList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Html), ((int)ContentType.Html).ToString()));
            contentTypesList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Blog), ((int)ContentType.Blog).ToString()));
            contentTypesList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Link), ((int)ContentType.Link).ToString()));
            contentTypesList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.News), ((int)ContentType.News).ToString()));
            contentTypesList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Media), ((int)ContentType.Media).ToString()));
            contentTypesList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Product), ((int)ContentType.Product).ToString()));
            contentTypesList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.File), ((int)ContentType.File).ToString()));
        }
    }
}
