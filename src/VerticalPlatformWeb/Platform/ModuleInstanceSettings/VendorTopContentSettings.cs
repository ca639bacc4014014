/*
 * Edits the length at which a vendor top content module truncates titles. On the first request,
 * OnInit loads the stored length into a text box and its setting Id into a hidden field. On
 * postbacks the typed value is left alone. OnSave checks the text with Validate and, only if it
 * passes, adds the hidden Id, setting name and text to the base collection before the base save
 * runs.
 */
using System;
using System.Text;
using System.Globalization;
using System.Web.UI.WebControls;

using VerticalPlatform.Core.Data.Entities;

using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class VendorTopContentSettings : DialogSettingBase
    {
        protected TextBox vendorTopContentTitleLength;
        protected HiddenField vendorTopContentTitleLengthHiddenVal;

        public override string Title
        {
            get
            {
                return "Vendor Top Content Settings";
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Loading only on the first request keeps a postback from overwriting what the admin
            // typed with the stored value before OnSave reads it.
            if (!IsPostBack)
            {
                if (Settings != null)
                {
                    foreach (ModuleInstanceSetting setting in Settings)
                    {
                        switch (setting.Name)
                        {
                            case "VendorTopContentTitleTruncateLength":
                                // A null stored value becomes an empty text box. An empty box then
                                // fails Validate on save.
                                vendorTopContentTitleLength.Text = string.IsNullOrEmpty(setting.Value) ? string.Empty : setting.Value;
                                vendorTopContentTitleLengthHiddenVal.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                }
            }
        }

        #region Methods

        public override void OnSave()
        {
            if (Validate())
            {
                AddModuleSettingToCollection(vendorTopContentTitleLengthHiddenVal.Value, "VendorTopContentTitleTruncateLength", vendorTopContentTitleLength.Text);
                base.OnSave();
            }
        }

        public override bool Validate()
        {
            bool valid = base.Validate();
            StringBuilder errors = new StringBuilder();

            int i = 0;
            // Accepts any whole number of zero or more. For example, "40" passes, while "-3",
            // "4.5" and an empty box set valid to false.
            if (!(int.TryParse(vendorTopContentTitleLength.Text, out i) && i >= 0))
            {
                valid = false;
                errors.Append("Invalid Number.");
            }

            // The notice is raised when either this check or the base validation fails.
            if (!valid)
            {
                NotifyHelper.SetMessage(errors.ToString(), "error");
            }

            return valid;
        }
        #endregion
    }
}
