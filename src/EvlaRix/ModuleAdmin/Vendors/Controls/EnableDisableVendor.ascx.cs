/*
 * Shows a dialog that switches the vendor held in VendorInfoModel between enabled and disabled,
 * and lets the user choose whether its products change too. On the first request it labels the two
 * radio options "Enable …" or "Disable …" to match the vendor's current state. For an enabled
 * vendor with no parent, it also sets DisableChildVendors and shows a notice. OnSave flips
 * Enabled, records the product choice, flags product search content as modified and raises a
 * success event telling the user to save the vendor.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class EnableDisableVendor : DialogBase
    {
        #region Constants

        /// <summary>
        /// These values are what OnSave compares the selection against; only the item texts are
        /// rewritten.
        /// </summary>
        const string VendorOnly = "0";
        const string VendorAndProducts = "1";

        #endregion

        #region Base Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Labels and the child-vendor flag are set only on the first request, not on
            // postbacks.
            if (!IsPostBack)
            {
                SetStatusOptions();
            }
        }

        #endregion

        #region Private Methods

        private void SetStatusOptions()
        {
            if (VendorInfoModel.Vendor.Enabled)
            {
                rblEnableDisableVendor.Items.FindByValue(VendorOnly).Text = "Disable vendor only";
                rblEnableDisableVendor.Items.FindByValue(VendorAndProducts).Text = "Disable vendor and products";
                // A vendor without a parent gets DisableChildVendors set and the notice shown; a
                // child vendor has both cleared.
                if (!(VendorInfoModel.Vendor.ParentVendorId.HasValue))
                {
                    VendorInfoModel.DisableChildVendors = true;
                    ltlDisableChildInfo.Visible = true;
                }
                else
                {
                    VendorInfoModel.DisableChildVendors = false;
                    ltlDisableChildInfo.Visible = false;
                }
            }
            else
            {
                rblEnableDisableVendor.Items.FindByValue(VendorOnly).Text = "Enable vendor only";
                rblEnableDisableVendor.Items.FindByValue(VendorAndProducts).Text = "Enable vendor and products";
                // Enabling leaves DisableChildVendors as it was, since this branch never assigns
                // it.
                ltlDisableChildInfo.Visible = false;
            }
        }

        #endregion

        #region Dialog Events

        /// <summary>
        /// The title reflects the state before saving, so an enabled vendor shows "Disable Vendor".
        /// </summary>
        public override string Title
        {
            get
            {
                if (VendorInfoModel.Vendor.Enabled)
                {
                    return "Disable Vendor";
                }
                else
                {
                    return "Enable Vendor";
                }
            }
        }

        public override string SaveButtonCaption
        {
            get
            {
                return "Update";
            }
        }

        public override void OnSave()
        {
            // This toggles rather than assigns, so a vendor with Enabled true becomes false; the
            // labels set on first load assume this direction.
            VendorInfoModel.Vendor.Enabled = !(VendorInfoModel.Vendor.Enabled);
            // Any selected value other than "1", including no selection, leaves product statuses
            // unchanged.
            if (rblEnableDisableVendor.SelectedValue == VendorAndProducts)
            {
                VendorInfoModel.ModifyVendorProductStatuses = true;
            }
            else
            {
                VendorInfoModel.ModifyVendorProductStatuses = false;
            }
            // This flag is set whichever option was chosen.
            VendorInfoModel.ProductSearchContentModified = true;
            OnDialogEvent(this, DialogEventResult.Success, "Changes saved to the session. Please save the vendor to apply changes.", true);
        }

        #endregion
    }
}
