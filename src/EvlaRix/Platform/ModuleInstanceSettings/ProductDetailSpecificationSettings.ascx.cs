/*
 * Lets an admin configure a product detail specification module with eight options. Four
 * checkboxes enable vendor links for the featured, standard, minimized and none-ranked tiers. Two
 * text boxes set the price label and its help text. Two more checkboxes turn on redirecting to
 * vendor detail and opening a lead form popup. OnInit gives the label a "Price" default, then
 * shows every stored setting with its id in a hidden field, passing "False" to each checkbox call.
 * OnSave adds all eight back, with the text trimmed, and then calls base.OnSave.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class ProductDetailSpecificationSettings : DialogSettingBase
    {
        #region Controls

        protected CheckBox chkEnableNoneRankedVendorLink;
        protected HiddenField hdnEnableNoneRankedVendorLink;
        protected CheckBox chkEnableMinimizedVendorLink;
        protected HiddenField hdnEnableMinimizedVendorLink;
        protected CheckBox chkEnableStandardVendorLink;
        protected HiddenField hdnEnableStandardVendorLink;
        protected CheckBox chkEnableFeaturedVendorLink;
        protected HiddenField hdnEnableFeaturedVendorLink;
        protected TextBox txtPriceLabelText;
        protected HiddenField hdnPriceLabelText;
        protected TextBox txtPriceLabelHelpText;
        protected HiddenField hdnPriceLabelHelpText;
        protected CheckBox chkRedirectToVendorDetail;
        protected HiddenField hdnRedirectToVendorDetail;
        protected CheckBox chkLeadFormPopup;
        protected HiddenField hdnLeadFormPopup;

        #endregion Controls

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Set before ShowTextBoxSetting runs for the label, so whatever that call writes into
            // the box replaces this default. On a postback, posted values are applied after Init
            // and replace both.
            txtPriceLabelText.Text = "Price";
            // The checkbox calls here pass "False", whereas the container settings pass "True" for
            // theirs.
            ShowCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForFeaturedVendors, chkEnableFeaturedVendorLink, hdnEnableFeaturedVendorLink, "False");
            ShowCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForStandardVendors, chkEnableStandardVendorLink, hdnEnableStandardVendorLink, "False");
            ShowCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForMinimizedVendors, chkEnableMinimizedVendorLink, hdnEnableMinimizedVendorLink, "False");
            ShowCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForNoneRankedVendors, chkEnableNoneRankedVendorLink, hdnEnableNoneRankedVendorLink, "False");
            ShowTextBoxSetting(ModuleInstanceSettingName.ProductDetailSpecificationPriceLabelText, txtPriceLabelText, hdnPriceLabelText);
            ShowTextBoxSetting(ModuleInstanceSettingName.ProductDetailSpecificationPriceLabelHelpText, txtPriceLabelHelpText, hdnPriceLabelHelpText);
            ShowCheckBoxSetting(ModuleInstanceSettingName.ProdcutSpecificationRedirectToVendorDetail, chkRedirectToVendorDetail, hdnRedirectToVendorDetail, "False");
            ShowCheckBoxSetting(ModuleInstanceSettingName.ProdcutSpecificationOpenLeadFormPopup, chkLeadFormPopup, hdnLeadFormPopup, "False");
        }

        public override string Title
        {
            get
            {
                return "Product Detail Specification";
            }
        }

        public override void OnSave()
        {
            AddCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForFeaturedVendors, chkEnableFeaturedVendorLink, hdnEnableFeaturedVendorLink);
            AddCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForStandardVendors, chkEnableStandardVendorLink, hdnEnableStandardVendorLink);
            AddCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForMinimizedVendors, chkEnableMinimizedVendorLink, hdnEnableMinimizedVendorLink);
            AddCheckBoxSetting(ModuleInstanceSettingName.EnableLinkForNoneRankedVendors, chkEnableNoneRankedVendorLink, hdnEnableNoneRankedVendorLink);
            AddCheckBoxSetting(ModuleInstanceSettingName.ProdcutSpecificationRedirectToVendorDetail,
                chkRedirectToVendorDetail, hdnRedirectToVendorDetail);
            // Trim removes leading and trailing spaces before storing, so a label of only spaces
            // is saved as an empty string.
            AddModuleSettingToCollection(hdnPriceLabelText.Value,
                ModuleInstanceSettingName.ProductDetailSpecificationPriceLabelText, txtPriceLabelText.Text.Trim());
            AddModuleSettingToCollection(hdnPriceLabelHelpText.Value,
               ModuleInstanceSettingName.ProductDetailSpecificationPriceLabelHelpText, txtPriceLabelHelpText.Text.Trim());
            // The lead form popup setting is added after the text settings. No shown code depends
            // on the order in which settings are added.
            AddCheckBoxSetting(ModuleInstanceSettingName.ProdcutSpecificationOpenLeadFormPopup,
             chkLeadFormPopup, hdnLeadFormPopup);
            // Called last so the base save sees all eight settings added above.
            base.OnSave();
        }
    }
}
