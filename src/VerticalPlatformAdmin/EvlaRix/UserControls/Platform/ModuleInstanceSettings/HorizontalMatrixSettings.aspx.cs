/*
 * Edits horizontal matrix display settings: a description truncate length, a catalog-number
 * checkbox and a thumbnail image size. OnInit fills the size dropdown before loading the stored
 * values, so the stored size can be selected among existing items. OnSave writes nothing, and does
 * not call base.OnSave, unless a real size is selected.
 */
using System;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Web.UI.WebControls;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class HorizontalMatrixSettings : DialogSettingBase
    {
        protected TextBox txtTruncateLength;
        protected CompareValidator cpvTruncateLength;
        protected HiddenField hdnTruncateLength;
        protected CheckBox chkDisplayCatalogNumber;
        protected HiddenField hdnDisplayCatalogNumber;
        protected DropDownList ddlThumbnailImageSize;
        protected HiddenField hdnThumbnailImageSize;
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            DisplayThumbnailImageSizes();
            ShowTextBoxSetting("HorizontalMatrixProductDescriptionTruncateLength", txtTruncateLength, hdnTruncateLength);
            ShowCheckBoxSetting("HorizontalMatrixDisplayCatalogNumber", chkDisplayCatalogNumber, hdnDisplayCatalogNumber);
            PopulateThumbnailImageSizeSettings();
        }

        public override string Title
        {
            get { return "Horizontal Matrix"; }
        }

        public override void OnSave()
        {
            if (ValidateThumbnailImageSize())
            {
                // An empty truncate length is stored as "0"; any other text is stored as typed.
                var length = "0";

                if (!string.IsNullOrEmpty(txtTruncateLength.Text))
                {
                    length = txtTruncateLength.Text;
                }

                AddModuleSettingToCollection(hdnTruncateLength.Value, "HorizontalMatrixProductDescriptionTruncateLength", length);
                AddCheckBoxSetting("HorizontalMatrixDisplayCatalogNumber", chkDisplayCatalogNumber, hdnDisplayCatalogNumber);
                AddModuleSettingToCollection(hdnThumbnailImageSize.Value, "HorizontalMatrixThumbnailImageSize", ddlThumbnailImageSize.SelectedValue.ToString(CultureInfo.InvariantCulture));
                base.OnSave();
            }
        }

        /// <summary>
        /// Index 0 is the "-Select Image Size-" placeholder that DisplayThumbnailImageSizes adds
        /// first. Leaving it selected fails validation and posts a warning through NotifyHelper.
        /// </summary>
        private bool ValidateThumbnailImageSize()
        {
            bool isValid = true;
            var stringBuilder = new System.Text.StringBuilder();

            if (ddlThumbnailImageSize.SelectedIndex == 0)
            {
                isValid = false;
                stringBuilder.Append("Please select thumbnail image size. ");
                NotifyHelper.SetMessage(stringBuilder.ToString(), "warning");
            }

            return isValid;
        }

        private void DisplayThumbnailImageSizes()
        {
            // Clearing first means repeated calls do not duplicate items. The placeholder with
            // value "-1" always sits at index 0.
            ddlThumbnailImageSize.Items.Clear();
            ddlThumbnailImageSize.Items.Add(new ListItem("-Select Image Size-", "-1"));
            // One item is added per image size defined for ContentType.Slide. Its text comes from
            // Enum.GetName on ThumbImagesSize and its value from size.ToString().
            _mediaService.GetImageSizesForContentType(ContentType.Slide).ToList().ForEach(size => ddlThumbnailImageSize.Items.Add(new ListItem(Enum.GetName(typeof(ThumbImagesSize), size).ToString(), size.ToString())));

        }

        /// <summary>
        /// Scans every setting for the name "HorizontalMatrixThumbnailImageSize", and if several
        /// match, the last one wins. With no match the placeholder stays selected, so saving is
        /// blocked until a size is chosen.
        /// </summary>
        private void PopulateThumbnailImageSizeSettings()
        {
            if (Settings != null)
            {
                foreach (var item in Settings)
                {
                    if (item.Name == "HorizontalMatrixThumbnailImageSize")
                    {
                        ddlThumbnailImageSize.SelectedValue = item.Value;
                        hdnThumbnailImageSize.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }
    }
}
