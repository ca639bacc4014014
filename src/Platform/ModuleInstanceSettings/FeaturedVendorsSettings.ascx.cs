/*
 * Settings dialog for a featured vendors module that holds two text settings: the number of
 * vendors to display and the summary length. OnInit loads each stored value into its textbox and
 * hidden field through ShowTextBoxSetting. OnSave writes both back, keyed by the hidden-field
 * values, before calling the base save.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class FeaturedVendorsSettings : DialogSettingBase
    {
        protected TextBox vendorsToDisplay;
        protected RequiredFieldValidator vendorsToDisplayRequiredValidator;
        protected RegularExpressionValidator vendorsToDisplayNumOnlyValidator;
        protected HiddenField vendorsToDisplayHiddenField;

        protected TextBox vendorSummaryLength;
        protected RequiredFieldValidator vendorSummaryLengthRequiredValidator;
        protected RegularExpressionValidator vendorSummaryLengthNumOnlyValidator;
        protected HiddenField vendorSummaryLengthHiddenField;

        public override string Title
        {
            get { return "Featured Vendors"; }
        }
        
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ShowTextBoxSetting("FeaturedVendorsToDisplay", vendorsToDisplay, vendorsToDisplayHiddenField);
            ShowTextBoxSetting("FeaturedVendorsSummaryLength", vendorSummaryLength, vendorSummaryLengthHiddenField);
        }

        public override void OnSave()
        {
            // The text is saved exactly as typed, without trimming, so any surrounding spaces are
            // stored with the value.
            AddModuleSettingToCollection(vendorsToDisplayHiddenField.Value, "FeaturedVendorsToDisplay", vendorsToDisplay.Text);
            AddModuleSettingToCollection(vendorSummaryLengthHiddenField.Value, "FeaturedVendorsSummaryLength", vendorSummaryLength.Text);

            base.OnSave();
        }
    }
}
