using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    /// <summary>
    /// Settings webcontrol for Disqus comment
    /// </summary>
    public class DisqusCommentSettings : DialogSettingBase
    {
        protected TextBox shortName;
        /// <summary>
        /// Holds the id of the stored setting so that saving targets that same setting. It stays
        /// empty when nothing is stored yet.
        /// </summary>
        protected HiddenField hdnShortName;
        protected RequiredFieldValidator shortNameValidator;

        #region Overridden Methods

        /// <summary>
        /// Performs actions on initialization of settings.
        /// </summary>
        /// <param name="e">EventArgs object</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Settings can be null, for example for a new module instance. In that case the short
            // name box keeps its empty markup default.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "ArticleDisqusCommentName":
                            shortName.Text = setting.Value;
                            hdnShortName.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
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
            get { return "Disqus Comment Settings"; }
        }
        
        /// <summary>
        /// Performs actions on saving of settings.
        /// </summary>
        public override void OnSave()
        {
            // Surrounding spaces are trimmed before the name is stored.
            AddModuleSettingToCollection(hdnShortName.Value, "ArticleDisqusCommentName", shortName.Text.Trim());
            
            base.OnSave();
        }

        #endregion
    }
}
