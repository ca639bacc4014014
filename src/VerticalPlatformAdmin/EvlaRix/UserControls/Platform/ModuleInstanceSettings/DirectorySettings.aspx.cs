/*
 * Builds the settings dialog for a product directory module. OnInit fills the thumbnail-size
 * dropdown, then loads each control from the stored setting of the same name, and OnSave writes
 * every control back through AddModuleSettingToCollection or AddCheckBoxSetting before base.OnSave
 * persists the collection. Each editable control is paired with a hidden field that is passed to
 * both the show and the save call; for the manual category listing that hidden field holds the
 * stored setting's Id. The manual listing lives in a list box that the add and remove buttons
 * edit, and it is stored as category Ids joined by the delimiter. The category-image flag is saved
 * from the chosen thumbnail size, not from its checkbox.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class DirectorySettings : DialogSettingBase
    {
        /// <summary>
        /// Used both to split the stored manual category listing and to join it on save. If it
        /// changes, lists already stored with the old separator will no longer split into Ids.
        /// </summary>
        public const string Delimiter = "|";

        /// <summary>
        /// Created once per control instance and shared by the initial listing load and the add
        /// button handler.
        /// </summary>
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        protected CheckBox chkDisplayCategoryImage;
        protected HiddenField hdnDisplayCategoryImage;

        protected DropDownList thumbnailSizeDropdown;
        protected HiddenField thumbnailSizeHidden;

        protected CheckBox chkDisplayShortName;
        protected HiddenField hdnDisplayShortName;

        protected CheckBox chkEnabledProductCount;
        protected HiddenField hdnEnableProductCount;

        protected CheckBox chkCategoryLevelProductDisplay;
        protected HiddenField hdnCategoryLevelProductDisplay;

        protected CheckBox chkChildTwoColumns;
        protected HiddenField hdnChildTwoColumns;

        protected CheckBox chkEnableSubHome;
        protected HiddenField hdnEnableSubHome;

        protected CheckBox chkSubHomeTitlePrefix;
        protected HiddenField hdnSubHomeTitlePrefix;

        protected CheckBox chkSubhomeNormalView;
        protected HiddenField hdnSubhomeNormalView;

        protected TextBox txtSubhomeDigestLength;
        protected CompareValidator cpvSubhomeDigestLength;
        protected HiddenField hdnSubHomeDigestLength;

        protected TextBox txtManualCategory;
        protected Button btnAddCategory;
        protected ListBox lstCategories;
        protected Button btnRemoveCategory;
        protected HiddenField hdnManualCategoryListing;

        protected CheckBox chkNormalView;
        protected HiddenField hdnNormalView;

        protected TextBox txtDigestLength;
        protected CompareValidator cpvDigestLength;
        protected HiddenField hdnDigestLength;

        protected TextBox txtDefaultTitlePrefix;
        protected HiddenField hdnDefaultTitlePrefix;

        protected TextBox txtDirectoryDescription;
        protected HiddenField hdnDirectoryDescription;

        protected HiddenField hdnTabIndex;

        /// <summary>
        /// Compares each item's Value with the Id written in invariant culture, the same form used
        /// when items are added, so Id 42 matches an item whose Value is "42". An empty list
        /// returns false.
        /// </summary>
        private static bool IsAlreadyAdded(ListBox listBox, int categoryId)
        {
            bool result = false;

            foreach (ListItem item in listBox.Items)
            {
                if (item.Value.Equals(categoryId.ToString(CultureInfo.InvariantCulture)))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The dropdown gets its items and an initial selection here, before
            // ShowDropdownListSetting is applied to it further down.
            LoadThumbnailSizeDropdown();

            ShowTextBoxSetting("DirectoryDigestLength", txtDigestLength, hdnDigestLength);
            ShowCheckBoxSetting("DirectoryShowTopLevelAsNormalView", chkNormalView, hdnNormalView);
            ShowCheckBoxSetting("DirectoryEnableProductCount", chkEnabledProductCount, hdnEnableProductCount);
            ShowCheckBoxSetting("DirectoryDisplayCategoryImage", chkDisplayCategoryImage, hdnDisplayCategoryImage);
            ShowDropdownListSetting(thumbnailSizeDropdown, "DirectoryCategoryImageSizes", thumbnailSizeHidden);           
            ShowCheckBoxSetting("DirectoryDisplayCategoryShortName", chkDisplayShortName, hdnDisplayShortName);
            ShowCheckBoxSetting("DirectoryCheckCategoryLevelOverrideProductCountDisplay", chkCategoryLevelProductDisplay, hdnCategoryLevelProductDisplay);
            ShowCheckBoxSetting("DirectoryDisplaySubHomePrefix", chkSubHomeTitlePrefix, hdnSubHomeTitlePrefix);
            ShowCheckBoxSetting("DirectoryChildCategoriesTwoColumns", chkChildTwoColumns, hdnChildTwoColumns);
            ShowCheckBoxSetting("DirectoryEnableSubHome", chkEnableSubHome, hdnEnableSubHome);
            ShowTextBoxSetting("DirectoryDefaultTitlePrefix", txtDefaultTitlePrefix, hdnDefaultTitlePrefix);
            ShowCheckBoxSetting("DirectorySubhomeNormalView", chkSubhomeNormalView, hdnSubhomeNormalView);
            ShowTextBoxSetting("DirectorySubhomeDigestLength", txtSubhomeDigestLength, hdnSubHomeDigestLength);
            ShowTextBoxSetting("DirectoryHomeDescription", txtDirectoryDescription, hdnDirectoryDescription);

            // Runs last, after all the single-value settings have been shown.
            ShowManualCategoryListing();
        }

        private void ShowManualCategoryListing()
        {
            // If the setting is missing, both the list box and hdnManualCategoryListing keep their
            // defaults.
            var setting = GetSetting("DirectoryManualCategoryListing");

            if (setting != null)
            {
                var value = setting.Value;
                // For example, "12|abc|34" yields 12 and 34 and skips "abc". An empty value splits
                // into one empty item, which fails TryParse, so the list stays empty.
                var items = value.Split(Delimiter.ToCharArray());

                foreach (var item in items)
                {
                    int result = 0;

                    if (Int32.TryParse(item, out result))
                    {
                        // Ids with no matching category are dropped from the display, and so they
                        // are left out of the value written on the next save. Duplicates in the
                        // stored value are not filtered here.
                        var category = _categoryService.GetById(result);

                        if (category != null)
                        {
                            lstCategories.Items.Add(new ListItem(category.Name, result.ToString(CultureInfo.InvariantCulture)));
                        }
                    }
                }

                // The hidden field carries the setting Id so that OnSave can pass it back with the
                // rebuilt value.
                hdnManualCategoryListing.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override string Title
        {
            get { return "Product Directory"; }
        }

        /// <summary>
        /// Each entry is added to the collection first, and base.OnSave runs only after all of
        /// them, including the derived image flag, are in place.
        /// </summary>
        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnDigestLength.Value, "DirectoryDigestLength", txtDigestLength.Text);
            AddCheckBoxSetting("DirectoryShowTopLevelAsNormalView", chkNormalView, hdnNormalView);
            AddCheckBoxSetting("DirectoryEnableProductCount", chkEnabledProductCount, hdnEnableProductCount);
            AddCheckBoxSetting("DirectoryCheckCategoryLevelOverrideProductCountDisplay", chkCategoryLevelProductDisplay, hdnCategoryLevelProductDisplay);
            AddCheckBoxSetting("DirectoryDisplaySubHomePrefix", chkSubHomeTitlePrefix, hdnSubHomeTitlePrefix);
            AddCheckBoxSetting("DirectoryChildCategoriesTwoColumns", chkChildTwoColumns, hdnChildTwoColumns);
            AddCheckBoxSetting("DirectoryEnableSubHome", chkEnableSubHome, hdnEnableSubHome);
            AddModuleSettingToCollection(hdnDefaultTitlePrefix.Value, "DirectoryDefaultTitlePrefix", txtDefaultTitlePrefix.Text);

            // The listing is rebuilt from the list box's current items, so any add or remove
            // clicks made since the page loaded are included.
            AddModuleSettingToCollection(hdnManualCategoryListing.Value, "DirectoryManualCategoryListing", GetManualCategoryListingValue());
            AddCheckBoxSetting("DirectorySubhomeNormalView", chkSubhomeNormalView, hdnSubhomeNormalView);
            AddModuleSettingToCollection(hdnSubHomeDigestLength.Value, "DirectorySubhomeDigestLength", txtSubhomeDigestLength.Text);
            AddCheckBoxSetting("DirectoryDisplayCategoryShortName", chkDisplayShortName, hdnDisplayShortName);
            // The description is passed through StringHelper.FixHtmlTagErrors before it is stored.
            AddModuleSettingToCollection(hdnDirectoryDescription.Value, "DirectoryHomeDescription", StringHelper.FixHtmlTagErrors(txtDirectoryDescription.Text));

            AddModuleSettingToCollection(thumbnailSizeHidden.Value, "DirectoryCategoryImageSizes", thumbnailSizeDropdown.SelectedValue);
            // The image flag follows the dropdown. Any size other than None stores "True" and None
            // stores "False", whatever chkDisplayCategoryImage shows.
            if (thumbnailSizeDropdown.SelectedValue != ((int)ThumbImagesSize.None).ToString())
            {
                AddModuleSettingToCollection(hdnDisplayCategoryImage.Value, "DirectoryDisplayCategoryImage", "True");
            }
            else
            {
                AddModuleSettingToCollection(hdnDisplayCategoryImage.Value, "DirectoryDisplayCategoryImage", "False");
            }

            base.OnSave();
        }

        /// <summary>
        /// Appends each Value followed by the delimiter, then drops the trailing one. Items 12 and
        /// 34 build "12|34|", which is cut to "12|34". An empty list returns an empty string.
        /// </summary>
        private string GetManualCategoryListingValue()
        {
            var stringBuilder = new System.Text.StringBuilder();

            foreach (ListItem item in lstCategories.Items)
            {
                stringBuilder.Append(item.Value);
                stringBuilder.Append(Delimiter);
            }

            var length = stringBuilder.Length;

            if (length > 0)
            {
                return stringBuilder.ToString(0, length - 1);
            }

            return string.Empty;
        }

        protected void btnAddCategory_Click(object sender, EventArgs e)
        {
            int result = 0;

            // The typed Id is trimmed, then parsed. A non-numeric entry shows an info message. A
            // numeric Id that has no category, or that is already listed, is ignored without a
            // message and the text box keeps its text.
            if (Int32.TryParse(txtManualCategory.Text.Trim(), out result))
            {
                var category = _categoryService.GetById(result);

                if (category != null && !IsAlreadyAdded(lstCategories, result))
                {
                    // This only changes the list box; the listing is persisted only when OnSave
                    // runs.
                    lstCategories.Items.Add(new ListItem(category.Name, result.ToString(CultureInfo.InvariantCulture)));
                    txtManualCategory.Text = string.Empty;
                }
            }
            else
            {
                NotifyHelper.SetMessage("Please select a category to add.", "info");
            }
        }

        /// <summary>
        /// SelectedIndex gives the lowest selected index, so only one item is removed per click.
        /// With nothing selected, nothing happens.
        /// </summary>
        protected void btnRemoveCategory_Click(object sender, EventArgs e)
        {
            if (lstCategories.SelectedIndex != -1)
            {
                lstCategories.Items.RemoveAt(lstCategories.SelectedIndex);
            }
        }

        private void LoadThumbnailSizeDropdown()
        {
            MediaService mediaService = ServiceFactory.CreateService<MediaService>();

            // Only sizes defined for ContentType.Category are offered. Each item's value is the
            // size's integer written in invariant culture.
            var imageSizes = mediaService.GetImageSizesForContentType(ContentType.Category);

            foreach (var size in imageSizes)
            {
                thumbnailSizeDropdown.Items.Add(new ListItem(EnumHelper.GetImageSizeExtensionName(size), ((int)size).ToString(CultureInfo.InvariantCulture)));
            }

            ModuleInstanceSetting setting = GetSetting("DirectoryDisplayCategoryImage");

            // The null-conditional treats a missing setting as not "True". The initial choice is
            // Preview when the stored flag is "True", otherwise None.
            if (setting?.Value == "True")
            {
                thumbnailSizeDropdown.SelectedValue = ((int)ThumbImagesSize.Preview).ToString();
            }
            else
            {
                thumbnailSizeDropdown.SelectedValue = ((int)ThumbImagesSize.None).ToString();
            }
        }
    }
}
