/*
 * Edits a single setting for a vendor search notifier module: the maximum number of vendors, typed
 * into a text box. OnInit copies the stored value and its setting Id into the text box and a
 * hidden field. OnSave passes them back to the base collection. The compare and range validators
 * are declared as page controls, but this class passes the text on as entered without parsing it.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class VendorSearchNotifierSettings : DialogSettingBase
    {
        #region Page Methods
        protected TextBox numberOfVendorsText;
        protected HiddenField numberOfVendorsHidden;
        protected CompareValidator numberOfVendorsCompare;
        protected RangeValidator numberOfVendorsRange;

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            // With no stored settings, the text box and hidden field keep their markup defaults.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "VendorSearchNotifierMaxCount":
                            // Only the setting with this name is read; any others in the
                            // collection are ignored.
                            numberOfVendorsText.Text = setting.Value;
                            numberOfVendorsHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                    }
                }
            }
        }

        #endregion

        #region Methods
        public override string Title
        {
            get { return "Vendor Search Notifier Settings"; }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(numberOfVendorsHidden.Value, "VendorSearchNotifierMaxCount",
                                         numberOfVendorsText.Text);

            base.OnSave();
        }
        #endregion
    }
}
