/*
 * Edits the display options of an article related-products module instance. OnInit fills the
 * option drop-down on the first request only, then copies each stored setting into the radio
 * buttons, the summary-length text box or the ordered option list box, and puts each setting's Id
 * in a hidden field. The button handlers add, reorder and remove entries in the list box. OnSave
 * turns the controls back into three settings, passing each hidden Id to the base queue, and then
 * calls base.OnSave to store the batch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Web.UI;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ArticleRelatedProductsSettings : DialogSettingBase
    {
        public override string Title
        {
            get { return "Article related product"; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // This runs before the stored settings are read. It adds items only when IsPostBack is
            // false, so postbacks do not add the same six options again.
            PopulateRelatedProductDisplaySettingsDropDown();

            // Settings is loaded by the base class from ModuleInstanceId the first time it is
            // read. Setting names that match no case are skipped.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch(setting.Name)
                    {
                        // Each case copies the setting's Id into a hidden field so that OnSave can
                        // pass the same Id back to AddModuleSettingToCollection.
                        case "RedirectProductLinkTo":
                            SetRelatedProductLinkSetting(setting.Value);
                            hdnRedirectionPageSettingId.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "RelatedProductModuleProductSummaryLength":
                            // An empty stored value leaves the text box as it is in the markup.
                            if (!string.IsNullOrEmpty(setting.Value))
                            {
                                txtSummaryLength.Text = setting.Value;
                            }
                            hdnSummaryLength.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "RelatedProductsDisplaySettings":
                            SetRelatedProductsDisplaySettings(setting);
                            break;
                    }
                }
            }
        }

        private void PopulateRelatedProductDisplaySettingsDropDown()
        {
            if (!IsPostBack)
            {
                ddlRelatedProductsDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.ImageSetting));
                ddlRelatedProductsDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.EventReservation));
                ddlRelatedProductsDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.EventWaitingListing));
                ddlRelatedProductsDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.CompareButton));
                ddlRelatedProductsDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.ProductSummary));
                ddlRelatedProductsDisplaySetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.ProductDetails));
            }
        }

        /// <summary>
        /// The stored string is parsed by the helper into an ordered enum list. The list box is
        /// cleared first, so it shows only the stored entries, in their stored order.
        /// </summary>
        private void SetRelatedProductsDisplaySettings(ModuleInstanceSetting setting)
        {
            List<ProductDisplaySetting> productDisplaySettings = ProductSettingsHelper.GetProductDisplaySettings(setting.Value);
            lstRelatedProductsDisplaySetting.Items.Clear();

            hdnRelatedProductsDisplaySettingsValue.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            foreach (var productDisplaySetting in productDisplaySettings)
            {
                // Each item carries only the display text. GetRelatedProductDisplaySettings maps
                // that text back to the enum, so the text is the only link between an item and its
                // value.
                lstRelatedProductsDisplaySetting.Items.Add(new ListItem(EnumHelper.GetProductDisplaySetting(productDisplaySetting)));
            }
        }


        private void SetRelatedProductLinkSetting(string value)
        {
            // Any other value, including an empty one, leaves both radio buttons as they are.
            switch(value)
            {
                case "ProductDetail":
                    rdoProductDetails.Checked = true;
                    break;
                case "LeadForm":
                    rdoLeadForm.Checked = true;
                    break;
            }
        }
        private string GetRelatedProductDisplaySettings()
        {
            var displaySettings = new List<ProductDisplaySetting>();
            foreach (ListItem item in lstRelatedProductsDisplaySetting.Items)
            {
                // Each item's text must be one the helper can map back to an enum value, since the
                // result is cast directly.
                displaySettings.Add((ProductDisplaySetting)EnumHelper.GetProductDisplaySetting(item.Text));
            }
            // The list box order is kept, so moving items up or down changes the order that is
            // stored.
            return ProductSettingsHelper.GetProductDisplaySettings(displaySettings);    
        }
        
        public override void OnSave()
        {
            // If neither radio button is checked, an empty string is saved as the link setting.
            string productLinkSetting = string.Empty;

            if (rdoProductDetails.Checked)
                productLinkSetting = "ProductDetail";
            else if (rdoLeadForm.Checked)
                productLinkSetting = "LeadForm";
            

            // An empty hidden field means the setting was not loaded, and then the queued setting
            // gets no Id.
            AddModuleSettingToCollection(hdnSummaryLength.Value, "RelatedProductModuleProductSummaryLength", txtSummaryLength.Text);
            AddModuleSettingToCollection(hdnRedirectionPageSettingId.Value, "RedirectProductLinkTo", productLinkSetting);
            AddModuleSettingToCollection(hdnRelatedProductsDisplaySettingsValue.Value,"RelatedProductsDisplaySettings",GetRelatedProductDisplaySettings());
            // base.OnSave runs last because it sends only what the three calls above have queued.
            base.OnSave();
        }

        protected void btnAddDisplaySettings_Click(object sender, EventArgs e)
        {
            // Options are matched by display text, so picking an option that is already listed
            // does nothing.
            if (!IsItemAdded(ddlRelatedProductsDisplaySetting.SelectedItem.Text))
            {
                lstRelatedProductsDisplaySetting.Items.Add(ddlRelatedProductsDisplaySetting.SelectedItem.Text);
            }
        }

        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            // A value of -1 means nothing is selected, and index 0 cannot move higher.
            if (lstRelatedProductsDisplaySetting.SelectedIndex != -1 && lstRelatedProductsDisplaySetting.SelectedIndex != 0)
            {
                // Removing the item and reinserting it one place earlier swaps it with the item
                // above. For example, with index 2 selected, the item is removed and reinserted at
                // 1, which pushes the former index-1 item to 2.
                int swapIndex = lstRelatedProductsDisplaySetting.SelectedIndex - 1;
                ListItem item = lstRelatedProductsDisplaySetting.Items[lstRelatedProductsDisplaySetting.SelectedIndex];
                lstRelatedProductsDisplaySetting.Items.RemoveAt(lstRelatedProductsDisplaySetting.SelectedIndex);
                lstRelatedProductsDisplaySetting.Items.Insert(swapIndex, item);
            }
        }

        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            // The last item cannot move lower.
            if (lstRelatedProductsDisplaySetting.SelectedIndex != -1 && (lstRelatedProductsDisplaySetting.SelectedIndex != lstRelatedProductsDisplaySetting.Items.Count - 1))
            {
                // The insert happens after the removal, so index+1 falls past the old neighbour.
                // For example, with 4 items and index 1 selected, removal leaves 3 items, and
                // inserting at 2 puts the item after the former index-2 item.
                int swapIndex = lstRelatedProductsDisplaySetting.SelectedIndex + 1;
                ListItem item = lstRelatedProductsDisplaySetting.Items[lstRelatedProductsDisplaySetting.SelectedIndex];
                lstRelatedProductsDisplaySetting.Items.RemoveAt(lstRelatedProductsDisplaySetting.SelectedIndex);
                lstRelatedProductsDisplaySetting.Items.Insert(swapIndex, item);
            }
        }

        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if(lstRelatedProductsDisplaySetting.SelectedIndex != -1)
                lstRelatedProductsDisplaySetting.Items.RemoveAt(lstRelatedProductsDisplaySetting.SelectedIndex);
        }

        /// <summary>
        /// This private overload takes no ListBox and sets no warning message, unlike the base
        /// class's IsItemAdded(string, ListBox).
        /// </summary>
        private bool IsItemAdded(string articleListDataItem)
        {
            foreach (ListItem item in lstRelatedProductsDisplaySetting.Items)
            {
                if (item.Text == articleListDataItem)
                    return true;
            }

            return false;
        }
    }
}
