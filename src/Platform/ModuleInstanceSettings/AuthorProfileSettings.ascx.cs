/*
 * Settings dialog for an author profile module. It loads stored module settings into a
 * redirect-URL box, a description-length box, a thumbnail-size dropdown and an ordered list of
 * author data items, and writes them back on save. Each visible control is paired with a hidden
 * field whose value OnSave passes as the first argument to AddModuleSettingToCollection. The
 * author-detail list is edited through postback handlers that add, move and remove entries, and it
 * is saved in its on-screen order.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Articles;
using VerticalPlatform.Core.Web.UI.Extensions;


namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class AuthorProfileSettings : DialogSettingBase
    {
        protected TextBox txtRedirectUrl;
        protected HiddenField hdnredirectUrl;

        protected TextBox txtDescMaxChars;
        protected HiddenField hdnDescMaxChars;

        protected DropDownList thumbnailSizeDropdown;
        protected HiddenField thumbnailSizeHidden;

        protected DropDownList ddlAuthorDisplaySetting;
        protected Button btnAddDisplaySettings;
        protected ListBox lstAuthorDisplaySetting;
        protected Button btnMoveUp;
        protected Button btnMoveDown;
        protected Button btnRemove;
        protected HiddenField authorDisplaySettingHidden;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Both dropdowns are filled before the Show calls below, which read the stored
            // settings into these controls.
            LoadThumbnailSizeDropdown();
            LoadAuthorDetailDropdown();
            ShowTextBoxSetting("AuthorProfileRedirectUrl", txtRedirectUrl, hdnredirectUrl);
            ShowTextBoxSetting("AuthorProfileDescriptionMaxWords", txtDescMaxChars, hdnDescMaxChars);
            ShowDropdownListSetting(thumbnailSizeDropdown, "AuthorProfileImageSize", thumbnailSizeHidden);
            // Runs on every init, postbacks included, and rebuilds the list from the stored
            // setting.
            ShowAuthorDetailList();

        }
        public override string Title
        {
            get { return "Author Profile"; }
        }
        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnredirectUrl.Value, "AuthorProfileRedirectUrl", txtRedirectUrl.Text.Trim());
            AddModuleSettingToCollection(hdnDescMaxChars.Value, "AuthorProfileDescriptionMaxWords", txtDescMaxChars.Text.Trim());
            AddModuleSettingToCollection(thumbnailSizeHidden.Value, "AuthorProfileImageSize", thumbnailSizeDropdown.SelectedValue);
            AddAuthorDisplaySettingsToModuleSetting();
            base.OnSave();
        }
        private void LoadThumbnailSizeDropdown()
        {
            MediaService mediaService = ServiceFactory.CreateService<MediaService>();
            ThumbImagesSize[] imageSizes = mediaService.GetImageSizesForContentType(ContentType.Author);
            foreach (ThumbImagesSize size in imageSizes)
            {
                // Item text comes from the helper's extension name and the value is the enum's
                // integer in invariant culture, so a size whose integer is 2 gets the value "2".
                thumbnailSizeDropdown.Items.Add(new ListItem(EnumHelper.GetImageSizeExtensionName(size), ((int)size).ToString(CultureInfo.InvariantCulture)));
            }
            thumbnailSizeDropdown.SelectedValue = 0.ToString(CultureInfo.InvariantCulture);
        }
        private void LoadAuthorDetailDropdown()
        {
            // Filled only on the first request; on postbacks the items come back from view state.
            if (!IsPostBack)
            {
                foreach (AuthorDataItem item in Enum.GetValues(typeof(AuthorDataItem)))
                {
                    // The enum member with value 0 is left out of the choices.
                    if ((int)item != 0)
                    {
                        // Only text is added, so each item's value equals its display name.
                        ddlAuthorDisplaySetting.Items.Add(item.DisplayName());
                    }
                }
            }
        }
        private void ShowAuthorDetailList()
        {
            // If no setting exists, the list and its hidden field are left untouched.
            ModuleInstanceSetting currentDisplaySetting = GetSetting("AuthorProfileAuthorDisplaySettings");
            if (currentDisplaySetting != null)
            {
                authorDisplaySettingHidden.Value = currentDisplaySetting.Id.ToString(CultureInfo.InvariantCulture);
                var currentDisplayValues = currentDisplaySetting.Value;
                // Turns the stored string into an ordered collection, and each item is shown under
                // the name EnumHelper gives it.
                AuthorDataItemCollection currentDisplayItems = AuthorDisplaySettings.GetAuthorDisplaySetting(currentDisplayValues);
                lstAuthorDisplaySetting.Items.Clear();
                foreach (AuthorDataItem item in currentDisplayItems)
                {
                    lstAuthorDisplaySetting.Items.Add(new ListItem(EnumHelper.AuthorDisplaySettings(item)));
                }
            }
        }
        private void AddAuthorDisplaySettingsToModuleSetting()
        {
            AuthorDataItemCollection collection = new AuthorDataItemCollection();
            foreach (ListItem item in lstAuthorDisplaySetting.Items)
            {
                // Converts each list text back into an enum member by name, so the texts must
                // match the helper's names; list order becomes the stored order.
                collection.Add((AuthorDataItem)EnumHelper.GetAuthorDisplaySetting(item.Text));
            }
            string settingValue = AuthorDisplaySettings.GetAuthorDisplaySettingValue(collection);
            AddModuleSettingToCollection(authorDisplaySettingHidden.Value, "AuthorProfileAuthorDisplaySettings", settingValue);
        }
        protected void btnAddDisplaySettings_Click(object sender, EventArgs e)
        {
            // The lookup is by text, so each item can appear in the list only once.
            if (lstAuthorDisplaySetting.Items.FindByText(ddlAuthorDisplaySetting.SelectedItem.Text) == null)
            {
                lstAuthorDisplaySetting.Items.Add(ddlAuthorDisplaySetting.SelectedItem.Text);
            }
        }
        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            // Does nothing when no item is selected (-1) or the first item is selected.
            if (lstAuthorDisplaySetting.SelectedIndex != -1 && lstAuthorDisplaySetting.SelectedIndex != 0)
            {
                int index = lstAuthorDisplaySetting.SelectedIndex - 1;
                ListItem item = lstAuthorDisplaySetting.Items[lstAuthorDisplaySetting.SelectedIndex];
                // For example, with index 2 selected, the item is removed and reinserted at index
                // 1.
                lstAuthorDisplaySetting.Items.RemoveAt(lstAuthorDisplaySetting.SelectedIndex);
                lstAuthorDisplaySetting.Items.Insert(index, item);
            }
        }
        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            // Does nothing when no item is selected or the last item (Count - 1) is selected.
            if (lstAuthorDisplaySetting.SelectedIndex != -1 && lstAuthorDisplaySetting.SelectedIndex != lstAuthorDisplaySetting.Items.Count - 1)
            {
                int index = lstAuthorDisplaySetting.SelectedIndex + 1;
                ListItem item = lstAuthorDisplaySetting.Items[lstAuthorDisplaySetting.SelectedIndex];
                lstAuthorDisplaySetting.Items.RemoveAt(lstAuthorDisplaySetting.SelectedIndex);
                // For example, with four items and index 1 selected, removal leaves three items
                // and the item is reinserted at index 2, which is still valid.
                lstAuthorDisplaySetting.Items.Insert(index, item);
            }
        }
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            // Removes the selected item only if one is selected.
            if (lstAuthorDisplaySetting.SelectedIndex != -1)
            {
                lstAuthorDisplaySetting.Items.RemoveAt(lstAuthorDisplaySetting.SelectedIndex);
            }
        }
    }
}
