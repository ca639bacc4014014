/*
 * Builds the "Office Setup" settings dialog. It fills lists of image sizes, enabled lead-response
 * actions and two display modes, then reads the stored module settings into the controls. Each
 * control is paired with a hidden field that keeps the Id of the setting it was loaded from, and
 * OnSave passes that Id back with the new value. On load the lists must be filled before stored
 * values are selected. On save, the vendor logo and vendor description checkboxes decide whether
 * the thumbnail size and description length are written or blanked. A missing thumbnail size stops
 * the whole save.
 */
using System;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using System.Data.SqlClient;
using System.Linq;
using VerticalPlatform.Admin.Web;
using System.Text;
using System.Globalization;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class OfficeSetupSettings : DialogSettingBase
    {
        /// <summary>
        /// Created with the page and used only by DisplayThumbnailImageSizes to ask which image
        /// sizes apply to vendor list results.
        /// </summary>
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        protected DropDownList ddlLeadTypeList;
        protected HiddenField hdnLeadTypeList;

        protected CheckBox chkDisplayVendorDescription;
        protected HiddenField hdnDisplayVendorDescription;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvShowDescriptionLength;
        protected TextBox txtDescriptionLength;
        protected CompareValidator cpvTruncateLength;
        protected HiddenField hdnDescriptionLength;

        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected CheckBox chkDisplayVendorLogo;
        protected HiddenField hdnDisplayVendorLogo;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvShowVendorThumbImgSize;
        protected DropDownList ddlThumbnailImageSize;
        protected HiddenField hdnThumbnailImageSize;

        protected DropDownList ddlDisplayMode;
        protected HiddenField hdnDisplayMode;

        protected TextBox txtLeadPageUrl;
        protected HiddenField hdnLeadPageUrl;

        protected TextBox txtLeadSubmitButton;
        protected HiddenField hdnLeadSubmitButton;

        /// <summary>
        /// The order matters: the three list-loading calls run before PopulateOfficeSetupSettings,
        /// which sets SelectedValue on those dropdowns. Setting SelectedValue to a value that is
        /// not yet among the items fails. The two checkboxes are restored through the base helper
        /// with "False" as the final argument.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            DisplayThumbnailImageSizes();
            LoadLeadTypes();
            LoadVendorListDisplayModes();
            ShowCheckBoxSetting("OfficeSetupShowVendorImage", chkDisplayVendorLogo, hdnDisplayVendorLogo, "False");
            ShowCheckBoxSetting("OfficeSetupShowVendorDescription", chkDisplayVendorDescription, hdnDisplayVendorDescription, "False");
            PopulateOfficeSetupSettings();
        }

        /// <summary>
        /// Walks every stored setting once and matches it by exact name. For each match it writes
        /// the value into its control and the setting's Id into the paired hidden field, so OnSave
        /// can send that Id back. Names that match no case are ignored. If Settings is null, every
        /// control keeps what OnInit gave it.
        /// </summary>
        private void PopulateOfficeSetupSettings()
        {
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting ms in Settings)
                {
                    switch (ms.Name)
                    {
                        case "OfficeSetupLeadType":
                            // The stored value is an action Name, because LoadLeadTypes binds Name
                            // as both text and value, so it must match a currently enabled action.
                            ddlLeadTypeList.SelectedValue = ms.Value;
                            hdnLeadTypeList.Value = ms.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "OfficeSetupVendorListDisplayMode":
                            ddlDisplayMode.SelectedValue = ms.Value;
                            hdnDisplayMode.Value = ms.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "OfficeSetupLeadPageUrl":
                            txtLeadPageUrl.Text = ms.Value;
                            hdnLeadPageUrl.Value = ms.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "OfficeSetupLeadSubmitButtonText":
                            txtLeadSubmitButton.Text = ms.Value;
                            hdnLeadSubmitButton.Value = ms.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "OfficeSetupThumbnailImageSize":
                            ddlThumbnailImageSize.SelectedValue = ms.Value;
                            hdnThumbnailImageSize.Value = ms.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "OfficeSetupShowVendorImage":
                            // Compared as the exact string "False". When the logo is stored as
                            // hidden, the thumbnail selection is cleared (index -1) whatever size
                            // was loaded.
                            if (ms.Value == "False")
                            {
                                ddlThumbnailImageSize.SelectedIndex = -1;
                            }
                            break;
                        case "OfficeSetupVendorDescriptionLength":
                            txtDescriptionLength.Text = ms.Value;
                            hdnDescriptionLength.Value = ms.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch on each init. Index 0 is always the placeholder, and
        /// ValidateThumbnailImageSize relies on that.
        /// </summary>
        private void DisplayThumbnailImageSizes()
        {
            ddlThumbnailImageSize.Items.Clear();
            ddlThumbnailImageSize.Items.Add(new ListItem("-Select Image Size-", "-1")); // Add default text
            _mediaService.GetImageSizesForContentType(ContentType.VendorListResults).ToList().ForEach(size =>
            {
                // NotSet is skipped so it can't be chosen as a real size. Every other size gets
                // its enum name as the text and its ToString() as the value, so a defined member
                // stores its name.
                if (size != ThumbImagesSize.NotSet)
                {
                    ddlThumbnailImageSize.Items.Add(new ListItem(Enum.GetName(typeof(ThumbImagesSize), size).ToString(), size.ToString()));
                }
            });
        }

        /// <summary>
        /// To Load the Lead Types.
        /// </summary>
        private void LoadLeadTypes()
        {
            // Only LeadResponse actions of the site currently being administered are fetched. The
            // loop below keeps only those with Enabled set.
            var leadService = ServiceFactory.CreateService<LeadService>();
            var leadResponseActions = leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.LeadResponse);
            var actions = new ActionCollection();
            foreach (var action in leadResponseActions)
            {
                if (action.Enabled)
                {
                    actions.Add(action);
                }
            }
            ddlLeadTypeList.DataSource = actions;
            ddlLeadTypeList.DataTextField = "Name";
            ddlLeadTypeList.DataValueField = "Name";
            ddlLeadTypeList.DataBind();
        }

        /// <summary>
        /// Items added as plain strings use the text as the value, so the stored
        /// OfficeSetupVendorListDisplayMode is literally "One Column" or "Two Columns".
        /// </summary>
        private void LoadVendorListDisplayModes()
        {
            ddlDisplayMode.Items.Add("One Column");
            ddlDisplayMode.Items.Add("Two Columns");
        }

        public override string Title
        {
            get
            {
                return "Office Setup";
            }
        }

        /// <summary>
        /// Nothing is written unless the thumbnail check passes. Each setting is sent with the Id
        /// that was kept in its hidden field during load.
        /// </summary>
        public override void OnSave()
        {
            if (ValidateThumbnailImageSize())
            {
                AddModuleSettingToCollection(hdnLeadTypeList.Value, "OfficeSetupLeadType", ddlLeadTypeList.SelectedValue);
                AddModuleSettingToCollection(hdnDisplayMode.Value, "OfficeSetupVendorListDisplayMode", ddlDisplayMode.SelectedValue);
                AddModuleSettingToCollection(hdnLeadPageUrl.Value, "OfficeSetupLeadPageUrl", txtLeadPageUrl.Text.Trim());
                AddModuleSettingToCollection(hdnLeadSubmitButton.Value, "OfficeSetupLeadSubmitButtonText", txtLeadSubmitButton.Text.Trim());
                AddModuleSettingToCollection(hdnDisplayVendorLogo.Value, "OfficeSetupShowVendorImage", GetCheckBoxState(chkDisplayVendorLogo));
                AddModuleSettingToCollection(hdnDisplayVendorDescription.Value, "OfficeSetupShowVendorDescription", GetCheckBoxState(chkDisplayVendorDescription));
                // The description length is kept only while the description checkbox is ticked.
                // Otherwise an empty string is written, so an old length doesn't survive once the
                // description is turned off.
                if (chkDisplayVendorDescription.Checked)
                {
                    AddModuleSettingToCollection(hdnDescriptionLength.Value, "OfficeSetupVendorDescriptionLength", txtDescriptionLength.Text.Trim());
                }
                else
                {
                    AddModuleSettingToCollection(hdnDescriptionLength.Value, "OfficeSetupVendorDescriptionLength", string.Empty);
                }
                // Same rule for the thumbnail size. Example: logo unticked with "Medium" still
                // selected writes an empty string rather than the selected size.
                if (chkDisplayVendorLogo.Checked)
                {
                    AddModuleSettingToCollection(hdnThumbnailImageSize.Value, "OfficeSetupThumbnailImageSize", ddlThumbnailImageSize.SelectedValue.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    AddModuleSettingToCollection(hdnThumbnailImageSize.Value, "OfficeSetupThumbnailImageSize", string.Empty);
                }
                // Reached only on the valid path, so on a failed check the base save never runs.
                base.OnSave();
            }
        }

        /// <summary>
        /// Fails only when the logo checkbox is ticked and index 0, the "-Select Image Size-"
        /// placeholder, is selected. Index -1, as set when the stored logo flag is "False", passes.
        /// Example: logo ticked plus placeholder gives false and a warning, and OnSave writes
        /// nothing.
        /// </summary>
        private bool ValidateThumbnailImageSize()
        {
            bool result = true;
            StringBuilder message = new StringBuilder();
            if (chkDisplayVendorLogo.Checked && ddlThumbnailImageSize.SelectedIndex == 0)
            {
                result = false;
                message.Append("Please select thumbnail image size. ");
                NotifyHelper.SetMessage(message.ToString(), NotifyHelper.MessageType.warning);
            }
            return result;
        }
    }
}
