using System;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    /// <summary>
    /// Lead Form settings for the Thank you state
    /// </summary>
    public partial class LeadFormThankYouSettings : DialogSettingBase
    {
        /// <summary>
        /// Initializes page controls.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Each key here must match the one used in OnSave, or a saved value will not be shown
            // again when the dialog opens.
            ShowTextBoxSetting("LeadFormThankYouCustomText", txtCustomText, hdnCustomText);
            ShowTextBoxSetting("LeadFormConfirmationEmailSubject", txtSubject, hdnSubject);
            ShowTextBoxSetting("LeadFormConfirmationEmailBody", txtBody, hdnBody);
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
            get { return "LeadForm Thankyou"; }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnCustomText.Value, "LeadFormThankYouCustomText", txtCustomText.Text);
            AddModuleSettingToCollection(hdnSubject.Value, "LeadFormConfirmationEmailSubject", txtSubject.Text);
            AddModuleSettingToCollection(hdnBody.Value, "LeadFormConfirmationEmailBody", txtBody.Text);

            // Settings are added before calling the base so the collection already holds all three
            // when base.OnSave runs.
            base.OnSave();
        }
        #endregion
    }
}
