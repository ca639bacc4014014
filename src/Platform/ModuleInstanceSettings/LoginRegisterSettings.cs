/*
 * Shows and saves two on/off options of the login/register module. Before rendering, it goes
 * through the loaded Settings and passes each known setting, by name, to SetCheckBoxState with its
 * checkbox and hidden field. On save, it stores each checkbox state together with the value of the
 * matching hidden field.
 */
using VerticalPlatform.Core.Data.Entities;
using System;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    /// <summary>
    /// LoginRegister module settings
    /// </summary>
    public partial class LoginRegisterSettings : DialogSettingBase
    {
        /// <summary>
        /// Raises the PreRender event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        
            // With no loaded settings, the checkboxes keep whatever state they already have.
            if (Settings != null)
            {
                foreach (var setting in Settings)
                {
                    // Names not listed here are ignored, and a name that appears twice is set by
                    // its later entry.
                    switch (setting.Name)
                    {
                        case "LoginRegisterModuleIsShowRegisterLink":
                            SetCheckBoxState(chkShowRegisterLink, hdnShowRegisterLink, setting);
                            break;
                        case "DisplayLoginRegisterPasswordReset":
                            SetCheckBoxState(chkPasswordReset, hdnPasswordReset, setting);
                            break;
                    }
                }
            }
        }

        #region Settings Page Overrides
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title
        {
            get { return "Login/Register"; }
        }

        /// <summary>
        /// Implements OnSave
        /// </summary>
        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnShowRegisterLink.Value, "LoginRegisterModuleIsShowRegisterLink", GetCheckBoxState(chkShowRegisterLink));
            AddModuleSettingToCollection(hdnPasswordReset.Value, "DisplayLoginRegisterPasswordReset", GetCheckBoxState(chkPasswordReset));
            // Runs last, so both settings are in the collection when the base save runs.
            base.OnSave();
        }
        #endregion
    }
}
