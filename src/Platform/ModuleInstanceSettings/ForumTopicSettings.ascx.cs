using System;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    /// <summary>
    /// Settings webcontrol for forum topic.
    /// </summary>
    public class ForumTopicSettings : DialogSettingBase
    {
        #region Protected Properties
        /// <summary>
        /// Gets the checkbox for enabling topic suggestion.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox EnableTopicSuggestion;

        /// <summary>
        /// Gets the hidden field holding the setting id for topic suggestion.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdnEnableTopicSuggestion;

        /// <summary>
        /// Gets the textbox for the topic synopsis length.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox synopsisLength;

        /// <summary>
        /// Gets the hidden field holding the setting id for the synopsis length.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdnSynopsisLength;
        #endregion

        #region Events
        /// <summary>
        /// Initialisation.
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "EnableTopicSuggestion":
                            SetCheckBoxState(EnableTopicSuggestion, hdnEnableTopicSuggestion, setting);
                            break;
                        case "ForumTopicSynopsisLength":
                            synopsisLength.Text = setting.Value;
                            hdnSynopsisLength.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                    }
                }
            }
        }
        #endregion

        #region Override methods
        /// <summary>
        /// Gets a value indicating title for general settings.
        /// </summary>
        public override string Title
        {
            get { return "Forum Topic"; }
        }

        /// <summary>
        /// Performs action on save of settings.
        /// </summary>
        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnEnableTopicSuggestion.Value, "EnableTopicSuggestion", GetCheckBoxState(EnableTopicSuggestion));
            AddModuleSettingToCollection(hdnSynopsisLength.Value, "ForumTopicSynopsisLength", synopsisLength.Text);
            base.OnSave();
        }
        #endregion
    }
}
