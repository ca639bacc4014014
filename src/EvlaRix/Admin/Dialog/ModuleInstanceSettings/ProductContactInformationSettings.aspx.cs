/*
 * Builds the dialog for product contact information. It restores six checkboxes, five text boxes
 * for social-link captions, and a thumbnail size chosen from the sizes the media service returns
 * for vendor list results. Text and checkbox values are restored through base helpers. The
 * thumbnail size is restored by hand after its list is filled. OnSave refuses to write anything
 * until a real thumbnail size is chosen, then sends every setting back with the Id kept in its
 * paired hidden field.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Linq;
using System.Text;
using System.Globalization;
using VerticalPlatform.Web;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
   public class ProductContactInformationSettings : DialogSettingBase
   {
        /// <summary>
        /// Used only to list the image sizes offered in ddlThumbnailImageSize.
        /// </summary>
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        protected CheckBox chkDisplayNoneRankedContactInfo;
        protected HiddenField hdnDisplayNoneRankedContactInfo;

      protected CheckBox chkDisplayMinimizedContactInfo;
      protected HiddenField hdnDisplayMinimizedContactInfo;

      protected CheckBox chkDisplayStandardContactInfo;
      protected HiddenField hdnDisplayStandardContactInfo;

      protected CheckBox chkDisplayFeaturedContactInfo;
      protected HiddenField hdnDisplayFeaturedContactInfo;

        protected CheckBox chkContactClickThrough;
        protected HiddenField hdnContactClickThrough;

        protected DropDownList ddlThumbnailImageSize;
        protected HiddenField hdnThumbnailImageSize;


        protected CheckBox chkDisplayCountryName;
        protected HiddenField hdnDisplayCountryName;

        protected TextBox FacebookLinkText;
        protected HiddenField HiddenFacebookLinkText;
        protected TextBox TwitterLinkText;
        protected HiddenField HiddenTwitterLinkText;
        protected TextBox LinkedInLinkText;
        protected HiddenField HiddenLinkedInLinkText;
        protected TextBox YouTubeLinkText;
        protected HiddenField HiddenYouTubeLinkText;
        protected TextBox GooglePlusLinkText;
        protected HiddenField HiddenGooglePlusLinkText;

        public override string Title
        {
            get
            {
                return "Product contact information settings";
            }
        }

        /// <summary>
        /// The thumbnail list is filled first and its stored value is applied last. Selecting a
        /// value before the items exist would fail. All six checkboxes get "False" as their final
        /// argument.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            DisplayThumbnailImageSizes();
            ShowCheckBoxSetting("ContactInformationOnlyForMinimizedVendors", chkDisplayMinimizedContactInfo, hdnDisplayMinimizedContactInfo, "False");
            ShowCheckBoxSetting("ContactInformationOnlyForStandardVendors", chkDisplayStandardContactInfo, hdnDisplayStandardContactInfo, "False");
            ShowCheckBoxSetting("ContactInformationOnlyForFeaturedVendors", chkDisplayFeaturedContactInfo, hdnDisplayFeaturedContactInfo, "False");
            ShowCheckBoxSetting("ContactInformationOnlyForNoneRankedVendors", chkDisplayNoneRankedContactInfo, hdnDisplayNoneRankedContactInfo, "False");
            ShowCheckBoxSetting("ContactInformationTabClickThroughTracking", chkContactClickThrough, hdnContactClickThrough, "False");
            ShowCheckBoxSetting("ContactInformationShowCountryNameForLocalOffice", chkDisplayCountryName, hdnDisplayCountryName, "False");
            ShowTextBoxSetting("VendorDetailFacebookText", FacebookLinkText, HiddenFacebookLinkText);
            ShowTextBoxSetting("VendorDetailTwitterText", TwitterLinkText, HiddenTwitterLinkText);
            ShowTextBoxSetting("VendorDetailLinkedInText", LinkedInLinkText, HiddenLinkedInLinkText);
            ShowTextBoxSetting("VendorDetailGooglePlusText", GooglePlusLinkText, HiddenGooglePlusLinkText);
            ShowTextBoxSetting("VendorDetailYouTubeText", YouTubeLinkText, HiddenYouTubeLinkText);
            PopulateThumbnailImageSizeSettings();
        }

      public override void OnSave()
      {
            // Unlike the office setup dialog, the thumbnail size is checked whatever any checkbox
            // says. The size is always stored, and the five link texts are stored untrimmed.
            if (ValidateThumbnailImageSize())
            {
                AddCheckBoxSetting("ContactInformationOnlyForMinimizedVendors", chkDisplayMinimizedContactInfo, hdnDisplayMinimizedContactInfo);
                AddCheckBoxSetting("ContactInformationOnlyForStandardVendors", chkDisplayStandardContactInfo, hdnDisplayStandardContactInfo);
                AddCheckBoxSetting("ContactInformationOnlyForFeaturedVendors", chkDisplayFeaturedContactInfo, hdnDisplayFeaturedContactInfo);
                AddCheckBoxSetting("ContactInformationOnlyForNoneRankedVendors", chkDisplayNoneRankedContactInfo, hdnDisplayNoneRankedContactInfo);
                AddCheckBoxSetting("ContactInformationTabClickThroughTracking", chkContactClickThrough, hdnContactClickThrough);
                // The selected value is the enum name added in DisplayThumbnailImageSizes, so that
                // name is what gets stored.
                AddModuleSettingToCollection(hdnThumbnailImageSize.Value, "VendorContactInformationThumbnailImageSize", ddlThumbnailImageSize.SelectedValue.ToString(CultureInfo.InvariantCulture));
                AddCheckBoxSetting("ContactInformationShowCountryNameForLocalOffice", chkDisplayCountryName, hdnDisplayCountryName);
                AddModuleSettingToCollection(HiddenFacebookLinkText.Value, "VendorDetailFacebookText", FacebookLinkText.Text);
                AddModuleSettingToCollection(HiddenTwitterLinkText.Value, "VendorDetailTwitterText", TwitterLinkText.Text);
                AddModuleSettingToCollection(HiddenLinkedInLinkText.Value, "VendorDetailLinkedInText", LinkedInLinkText.Text);
                AddModuleSettingToCollection(HiddenYouTubeLinkText.Value, "VendorDetailYouTubeText", YouTubeLinkText.Text);
                AddModuleSettingToCollection(HiddenGooglePlusLinkText.Value, "VendorDetailGooglePlusText", GooglePlusLinkText.Text);
                base.OnSave();
            }
        }

     
     /// <summary>
     /// Clears and rebuilds the list on each init. It puts the "-Select Image Size-" placeholder
     /// (value "-1") at index 0, then every size except NotSet, with the enum name as both text and
     /// value.
     /// </summary>
     private void DisplayThumbnailImageSizes()
        {
            ddlThumbnailImageSize.Items.Clear();
            ddlThumbnailImageSize.Items.Add(new ListItem("-Select Image Size-", "-1")); // Add default text
            _mediaService.GetImageSizesForContentType(ContentType.VendorListResults).ToList().ForEach(size =>
            {
                if (size != ThumbImagesSize.NotSet)
                {
                    ddlThumbnailImageSize.Items.Add(new ListItem(Enum.GetName(typeof(ThumbImagesSize), size).ToString(), size.ToString()));
                }
            });
        }
     
     /// <summary>
     /// Only the "VendorContactInformationThumbnailImageSize" setting is read here. Its value must
     /// match a size loaded by DisplayThumbnailImageSizes, and its Id is kept in the hidden field
     /// for OnSave.
     /// </summary>
     private void PopulateThumbnailImageSizeSettings()
        {
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting ms in Settings)
                {
                    if (ms.Name == "VendorContactInformationThumbnailImageSize")
                    {
                        ddlThumbnailImageSize.SelectedValue = ms.Value;
                        hdnThumbnailImageSize.Value = ms.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Fails whenever index 0, the placeholder, is selected, and shows a warning. Example: a
        /// new module with no stored size opens on the placeholder, so Save is refused until a size
        /// is picked.
        /// </summary>
        private bool ValidateThumbnailImageSize()
        {
            bool result = true;
            StringBuilder message = new StringBuilder();
            if (ddlThumbnailImageSize.SelectedIndex == 0)
            {
                result = false;
                message.Append("Please select thumbnail image size. ");
                NotifyHelper.SetMessage(message.ToString(), NotifyHelper.MessageType.warning);
            }
            return result;
        }
    }
}
