/*
 * Edits two on/off settings of the product detail module, each bound to a checkbox and a hidden
 * field. OnInit shows them through ShowCheckBoxSetting, and OnSave hands them to
 * AddCheckBoxSetting under the same names before calling base.OnSave.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductDetailSettings : DialogSettingBase
    {
        #region Override Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // These names must match the ones in OnSave, or a value would be saved under a
            // different name than the one it is read from.
            ShowCheckBoxSetting("ProductDetailEnableCompanyProductPageLinks", chkEnableLinks, hdnEnableLinks);
            ShowCheckBoxSetting("ProductDetailShowLinksInSeparateWindow", chkSeparateWindow, hdnSeparateWindow);
        }
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return "Product Detail";
            }
        }

        /// <summary>
        /// Called when [save].
        /// </summary>
        public override void OnSave()
        {
            AddCheckBoxSetting("ProductDetailEnableCompanyProductPageLinks", chkEnableLinks, hdnEnableLinks);
            AddCheckBoxSetting("ProductDetailShowLinksInSeparateWindow", chkSeparateWindow, hdnSeparateWindow);
            base.OnSave();
        }
        #endregion
    }
}
