/*
 * Builds the choices for a set of vendor display and lead settings, shows each vendor's stored
 * values in them, and copies the edited values back into the vendor's parameter objects. OnInit
 * first fills every radio button list through LoadData and then lets SetControlData apply the
 * values from VendorInfoModel.ParameterList. That order matters because SelectedValue can only
 * pick an item that already exists. The radio lists hold a DisplayStatus integer as text, the
 * checkboxes map to "1" or "0", and the text boxes hold raw strings. Save writes the same
 * encodings back into the VendorParameter objects that VendorInfoModel.GetVendorParameter returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.Extensions;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class ParameterControl : ControlBase
    {
        /// <summary>
        /// Items are added here on every request, before view state tracking begins, so they are
        /// not kept in view state and must be rebuilt each time. On a postback, posted selections
        /// are applied later in the page lifecycle and override the stored values set here, so Save
        /// sees what the user chose.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Must run before SetControlData. Once a list has items, setting SelectedValue to a
            // value that matches none of them throws ArgumentOutOfRangeException.
            LoadControlData();

            SetControlData();
        }

        private void LoadControlData()
        {
            // List order sets the order of the radio buttons: No (Hide), Yes (Display), then the
            // third DisplayWithDisable choice for the settings that support it.
            var dsWithDisableNo = new List<DisplayStatus>() { DisplayStatus.Hide, DisplayStatus.Display, DisplayStatus.DisplayWithDisable };
            var dsWithoutDisableNo = new List<DisplayStatus>() { DisplayStatus.Hide, DisplayStatus.Display };

            // The third argument is the item preselected when the vendor has no stored value for
            // the setting; a stored parameter replaces it in SetControlData. Image, price and
            // request-information link default to DisplayWithDisable.
            LoadData(rdblShowImage, dsWithDisableNo, DisplayStatus.DisplayWithDisable);
            LoadData(rdblShowPrice, dsWithDisableNo, DisplayStatus.DisplayWithDisable);
            LoadData(rdblEnablePrimaryLead, dsWithoutDisableNo, DisplayStatus.Display);
            LoadData(rdblDisableAllAction, dsWithoutDisableNo, DisplayStatus.Hide);
            LoadData(rbdlShowRequestInformationLink, dsWithDisableNo, DisplayStatus.DisplayWithDisable);
            LoadData(rdblSecondaryLeadButton, dsWithoutDisableNo, DisplayStatus.Hide);
            LoadData(rdblShowAddress, dsWithoutDisableNo, DisplayStatus.Display);
            LoadData(rdblShowEmail, dsWithoutDisableNo, DisplayStatus.Display);
            LoadData(rdblShowPhoneNumbers, dsWithoutDisableNo, DisplayStatus.Display);
            LoadData(rdblShowWebsite, dsWithoutDisableNo, DisplayStatus.Display);
            LoadData(rbdlDisableFeaturedStatus, dsWithoutDisableNo, DisplayStatus.Hide);
            LoadData(rbdDisableFeaturePlusStatus, dsWithoutDisableNo, DisplayStatus.Hide);
            LoadData(rbnlShowAskAQuestion, dsWithoutDisableNo, DisplayStatus.Hide);
        }

        /// <summary>
        /// Appends one item per status and never clears Items, so a second call on the same list
        /// would duplicate every choice. The item value is the enum's integer, formatted with the
        /// invariant culture, so the saved text does not depend on the request's culture.
        /// </summary>
        private void LoadData(RadioButtonList rdblControl, List<DisplayStatus> statuses, DisplayStatus defaultStatus)
        {
            foreach (var status in statuses)
            {
                ListItem listItem;
                switch (status)
                {
                    // Display and Hide get the friendly labels Yes and No. Any other status, such
                    // as DisplayWithDisable, shows its enum name as the label.
                    case DisplayStatus.Display:
                        listItem = new ListItem("Yes", ((int)status).ToString(CultureInfo.InvariantCulture));
                        break;

                    case DisplayStatus.Hide:
                        listItem = new ListItem("No", ((int)status).ToString(CultureInfo.InvariantCulture));
                        break;
                    default:
                        listItem = new ListItem(status.ToString(), ((int)status).ToString(CultureInfo.InvariantCulture));
                        break;
                }

                // The status lists hold no duplicates, so at most one item is preselected. If
                // defaultStatus is absent from the list, nothing is preselected until a stored
                // value arrives.
                if (status == defaultStatus)
                    listItem.Selected = true;

                rdblControl.Items.Add(listItem);
            }
        }

        /// <summary>
        /// Walks every stored parameter and routes it to its control by ParameterType; types with
        /// no case are ignored. If a type appears twice in the list, the later entry wins because
        /// each assignment overwrites the last.
        /// </summary>
        private void SetControlData()
        {
            foreach (VendorParameter item in VendorInfoModel.ParameterList)
            {
                switch (item.ParameterType)
                {
                    case ParameterType.ShowImage:
                        // The stored string must equal one of the item values built by LoadData,
                        // that is, a DisplayStatus integer as text.
                        rdblShowImage.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.ShowPrice:
                        rdblShowPrice.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.ShowRequestInformationLink:
                        rbdlShowRequestInformationLink.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.EnablePrimaryLead:
                        rdblEnablePrimaryLead.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.DisableAllAction:
                        rdblDisableAllAction.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.LeadsForIndividualProducts:
                        // Only the exact string "1" checks the box; "0", null, "true" or " 1" all
                        // leave it unchecked. This matches the "1"/"0" that Save writes.
                        chkLeadsForIndividualProducts.Checked = (item.ParameterValue == "1" ? true : false);
                        break;

                    case ParameterType.DisableOtherLeadFormSubmits:
                        chkDisableOtherLeadFormSubmits.Checked = (item.ParameterValue == "1" ? true : false);
                        break;

                    case ParameterType.SecondaryLeadButton:
                        rdblSecondaryLeadButton.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.International_Contact_First:
                        chkInternationalContactFirst.Checked = (item.ParameterValue == "1" ? true : false);
                        break;

                    case ParameterType.ShowAddress:
                        rdblShowAddress.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.ShowEmail:
                        rdblShowEmail.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.ShowPhoneNumbers:
                        rdblShowPhoneNumbers.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.ShowWebsite:
                        rdblShowWebsite.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.LeadRealTimeTransLog:
                        enableRealTimeLead.Checked = (item.ParameterValue == "1" ? true : false);
                        break;

                    case ParameterType.LeadRealTimeTransUrl:
                        // Text fields receive the stored string unchanged, with no parsing or
                        // validation.
                        leadUrl.Text = item.ParameterValue;
                        break;

                    case ParameterType.LeadRealTimeTransUrlTrackScript:
                        trackScript.Text = item.ParameterValue;
                        break;

                    case ParameterType.DisableFeaturedStatus:
                        rbdlDisableFeaturedStatus.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.DisableFeaturePlusStatus:
                        rbdDisableFeaturePlusStatus.SelectedValue = item.ParameterValue;
                        break;

                    case ParameterType.VendorRealTimeTransLog:
                        enableRealTimeVendorAPI.Checked = (item.ParameterValue == "1" ? true : false);
                        break;

                    case ParameterType.LeadReportApiPassword:
                        leadReportPassword.Text = item.ParameterValue;
                        break;

                    case ParameterType.ShowAskAQuestion:
                        rbnlShowAskAQuestion.SelectedValue = item.ParameterValue;
                        break;
                }
            }
        }

        #region IControlSaveHandler Members

        /// <summary>
        /// Sets one parameter per control, each through GetVendorParameter. It expects that method
        /// to return an object for every one of these types, because each result is used at once
        /// and a null would raise NullReferenceException.
        /// </summary>
        public override void Save()
        {
            VendorParameter vendorParameter;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowImage);
            // A radio list's SelectedValue is the DisplayStatus integer text of the checked item.
            // It would be an empty string with nothing selected, but LoadData preselects a default
            // in every list.
            vendorParameter.ParameterValue = rdblShowImage.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowPrice);
            vendorParameter.ParameterValue = rdblShowPrice.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowRequestInformationLink);
            vendorParameter.ParameterValue = rbdlShowRequestInformationLink.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.EnablePrimaryLead);
            vendorParameter.ParameterValue = rdblEnablePrimaryLead.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.DisableAllAction);
            vendorParameter.ParameterValue = rdblDisableAllAction.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.SecondaryLeadButton);
            vendorParameter.ParameterValue = rdblSecondaryLeadButton.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.LeadsForIndividualProducts);
            // Starts each flag at "0" and switches it to "1" only when the box is checked, so an
            // unchecked box still writes an explicit "0".
            vendorParameter.ParameterValue = "0";
            if (chkLeadsForIndividualProducts.Checked)
                vendorParameter.ParameterValue = "1";

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.DisableOtherLeadFormSubmits);
            vendorParameter.ParameterValue = "0";
            if (chkDisableOtherLeadFormSubmits.Checked)
                vendorParameter.ParameterValue = "1";

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.International_Contact_First);
            vendorParameter.ParameterValue = "0";
            if (chkInternationalContactFirst.Checked)
                vendorParameter.ParameterValue = "1";

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.LeadRealTimeTransLog);
            vendorParameter.ParameterValue = "0";
            if (enableRealTimeLead.Checked)
                vendorParameter.ParameterValue = "1";

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.VendorRealTimeTransLog);
            vendorParameter.ParameterValue = "0";
            if (enableRealTimeVendorAPI.Checked)
                vendorParameter.ParameterValue = "1";

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowAddress);
            vendorParameter.ParameterValue = rdblShowAddress.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowEmail);
            vendorParameter.ParameterValue = rdblShowEmail.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowPhoneNumbers);
            vendorParameter.ParameterValue = rdblShowPhoneNumbers.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowWebsite);
            vendorParameter.ParameterValue = rdblShowWebsite.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.DisableFeaturedStatus);
            vendorParameter.ParameterValue = rbdlDisableFeaturedStatus.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.DisableFeaturePlusStatus);
            vendorParameter.ParameterValue = rbdDisableFeaturePlusStatus.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.ShowAskAQuestion);
            vendorParameter.ParameterValue = rbnlShowAskAQuestion.SelectedValue;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.LeadRealTimeTransUrl);
            // Text box contents are stored exactly as entered, without trimming, so an empty box
            // saves an empty string.
            vendorParameter.ParameterValue = leadUrl.Text;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.LeadRealTimeTransUrlTrackScript);
            vendorParameter.ParameterValue = trackScript.Text;

            vendorParameter = VendorInfoModel.GetVendorParameter(ParameterType.LeadReportApiPassword);
            vendorParameter.ParameterValue = leadReportPassword.Text;
        }

        #endregion IControlSaveHandler Members
    }
}
