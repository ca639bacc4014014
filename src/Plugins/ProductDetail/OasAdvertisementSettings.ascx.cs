/*
 * Edits the OasAdvertisementPosition module setting. OnInit copies its value into txtPosition and
 * its Id into hdnPosition, and OnSave hands the trimmed text and that Id to
 * AddModuleSettingToCollection before calling base.OnSave.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class OasAdvertisementSettings : DialogSettingBase
    {
        #region Override Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting item in Settings)
                {
                    // If the name appears more than once, the last matching entry wins.
                    if (item.Name == "OasAdvertisementPosition")
                    {
                        txtPosition.Text = item.Value;
                        hdnPosition.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return "Oas Advertisement";
            }
        }

        /// <summary>
        /// Called when [save].
        /// </summary>
        public override void OnSave()
        {
            // Added even when the box is empty, so a cleared box is passed on as an empty string.
            AddModuleSettingToCollection(hdnPosition.Value, "OasAdvertisementPosition", txtPosition.Text.Trim());            
            base.OnSave();
        }
        #endregion
    }
}
