/*
 * Edits three settings of the "Other requested products" module: whether a product limit is
 * enforced, the limit itself and a title display length. OnInit copies stored values into the
 * controls and each setting's Id into a paired hidden field. OnSave writes all three back with
 * those Ids, unless the limit checkbox is ticked while the limit box is blank.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using System.Globalization;
using VerticalPlatform.Web;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
   public class OtherRequestedProductsSettings : DialogSettingBase
    {
        protected CheckBox chkProductLimitation;
        protected HiddenField hdnProductLimitation;

        protected TextBox txtProductLimit;
        protected HiddenField hdnProductLimit;
        protected RegularExpressionValidator revProductLimit;

        protected TextBox txtTitleDisplayLength;
        protected HiddenField hdnTitleDisplayLength;
        protected RegularExpressionValidator revTitleDisplayLength;

        public override string Title
        {
            get
            {
                return "Other requested products";
            }
        }

        /// <summary>
        /// Each stored setting is checked against all three names with separate ifs. When a name
        /// appears more than once, the last one read wins. With Settings null, the controls keep
        /// their markup defaults.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    if (setting.Name == "OtherRequestedProductEnableLimitation")
                    {
                        // The checkbox state and the setting's hidden Id are both handled by the
                        // base helper, unlike the two text boxes below, which are filled by hand.
                        SetCheckBoxState(chkProductLimitation, hdnProductLimitation, setting);
                    }
                    if (setting.Name == "OtherRequestedProductLimit")
                    {
                        txtProductLimit.Text = setting.Value;
                        hdnProductLimit.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    if (setting.Name == "OtherRequestedProductTitleDisplayLength")
                    {
                        txtTitleDisplayLength.Text = setting.Value;
                        hdnTitleDisplayLength.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        public override void OnSave()
        {
            // Blank is judged after trimming, so a limit of only spaces counts as empty. In that
            // case only an error message is set and nothing, including base.OnSave, runs.
            if (chkProductLimitation.Checked && string.IsNullOrEmpty(txtProductLimit.Text.Trim()))
            {
                NotifyHelper.SetMessage("Please enter the product limit", NotifyHelper.MessageType.error);
            }
            else
            {
                // The limit is saved even when the limitation checkbox is unticked, so a typed
                // value persists while the limit is disabled.
                AddModuleSettingToCollection(hdnProductLimit.Value, "OtherRequestedProductLimit", txtProductLimit.Text.Trim());
                AddModuleSettingToCollection(hdnProductLimitation.Value, "OtherRequestedProductEnableLimitation", GetCheckBoxState(chkProductLimitation));
                AddModuleSettingToCollection(hdnTitleDisplayLength.Value, "OtherRequestedProductTitleDisplayLength", txtTitleDisplayLength.Text.Trim());

                // Runs only after all three settings have been queued on the valid path.
                base.OnSave();
            }
        }
    }
}
