/*
 * Settings dialog for a sticky header. OnInit fills the content type dropdown with a single Image
 * entry and the thumbnail size dropdown from the media service's article image sizes. It then
 * shows the stored content type, back-to-top link text, thumbnail size and lead-form popup values.
 * OnSave writes those four values back through the base helpers with their paired hidden fields,
 * then calls base.OnSave.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class StickyHeaderSettings : DialogSettingBase
    {
        private ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        public override string Title
        {
            get
            {
                return "Sticky Headers";
            }
        }

        #region Overrided Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Both dropdowns are filled before ShowDropdownListSetting is called on them.
            LoadContentTypeDropdown();
            LoadThumbnailSizeDropdown();

            ShowDropdownListSetting(contentTypeList, "StickyHeaderContentType", contentTypeHidden);
            ShowTextBoxSetting("StickyHeaderBackToTopLinkText", backToToLinkText, backToToLinkTextHiddenField);
            ShowDropdownListSetting(thumbnailSizeDropdown, "StickyHeaderImageThumbnailSize", thumbnailSizeHidden);
            ShowCheckBoxSetting("StickyHeaderOpenLeadFormPopup", enableLeadFormPopupChk, enableLeadFormPopupHdn, "False");
        }

        private void LoadContentTypeDropdown()
        {
            // Image is the only item added here. Its value is the enum's integer value as
            // invariant-culture text.
            contentTypeList.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Image), ((int)ContentType.Image).ToString(CultureInfo.InvariantCulture)));
        }

        private void LoadThumbnailSizeDropdown()
        {
            var mediaService = ServiceFactory.CreateService<MediaService>();
            // Sizes are the ones the media service reports for articles. Each item shows its
            // extension name and stores the enum's integer value.
            var imageSizes = mediaService.GetImageSizesForContentType(ContentType.Article).ToList();
            imageSizes.ForEach(size => thumbnailSizeDropdown.Items.Add(new ListItem(EnumHelper.GetImageSizeExtensionName(size), ((int)size).ToString(CultureInfo.InvariantCulture))));
            // Small is preselected as the default before any stored value is shown.
            thumbnailSizeDropdown.SelectedValue = ((int)ThumbImagesSize.Small).ToString();
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(contentTypeHidden.Value, "StickyHeaderContentType", contentTypeList.SelectedValue);
            AddModuleSettingToCollection(backToToLinkTextHiddenField.Value, "StickyHeaderBackToTopLinkText", backToToLinkText.Text);
            AddModuleSettingToCollection(thumbnailSizeHidden.Value, "StickyHeaderImageThumbnailSize", thumbnailSizeDropdown.SelectedValue);
            AddCheckBoxSetting("StickyHeaderOpenLeadFormPopup", enableLeadFormPopupChk, enableLeadFormPopupHdn);
            base.OnSave();
        }

        #endregion Overrided Methods
    }
}
