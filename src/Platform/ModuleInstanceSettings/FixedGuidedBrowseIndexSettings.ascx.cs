using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    /// <summary>
    /// Settings webcontrol for fixed guided browse index.
    /// </summary>
    public class FixedGuidedBrowseIndexSettings : DialogSettingBase
    {
        /// <summary>
        /// Gets the HTML control literal of content type of article type
        /// associated with current fixed guided browse template.
        /// </summary>
        protected Literal ltlGroupByType;

        /// <summary>
        /// Gets the HTML control checkbox of display all inconsistent fixed guided browse.
        /// </summary>
        protected CheckBox displayAll;

        /// <summary>
        /// Gets the HTML control hidden field of settings display all inconsistent fixed guided browse.
        /// </summary>
        protected HiddenField hdnDisplayAll;
        
        #region Overridden Methods

        /// <summary>
        /// Performs actions on initialization of settings.
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Settings can be null for a new module instance. The checkbox then keeps its markup
            // default and the hidden id stays empty.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        // Only this setting name is read, and any others are ignored. The name
                        // must match the one used in OnSave so the stored value round-trips.
                        case "DisplayInconsistentFixedGuidedBrowses":
                            SetCheckBoxState(displayAll, hdnDisplayAll, setting);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the title that is to be displayed above the settings in UI.
        /// </summary>
        public override string Title
        {
            get { return "Fixed Guided Browse Settings"; }
        }
        
        /// <summary>
        /// Performs actions on saving of settings.
        /// </summary>
        public override void OnSave()
        {
            // The checkbox state is converted to the stored string form. It is saved with the
            // hidden id that was recorded when the setting was loaded.
            string displayAllSetting = GetCheckBoxState(displayAll);
            AddModuleSettingToCollection(hdnDisplayAll.Value, "DisplayInconsistentFixedGuidedBrowses", displayAllSetting);
            
            base.OnSave();
        }

        #endregion
    }
}
