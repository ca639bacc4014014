/*
 * Runs the feedback module settings dialog. OnInit restores the email address, thank-you message,
 * message and access-code flag through base helpers, each paired with a hidden field, and OnSave
 * writes them back with those hidden ids before calling the base save.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class FeedbackSettings : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ShowTextBoxSetting("FeedbackEmailAddress", txtEmail, hdnEmail);
            ShowTextBoxSetting("FeedbackThankYouMessage", txtThankMessage, hdnThankMessage);
            ShowTextBoxSetting("FeedbackMessage", txtMessage, hdnMessage);
            ShowCheckBoxSetting("IncludeAccessCode", requestAccessCodeCheckBox, requestAccessCodeHiddenField);
        }

        public override string Title
        {
            get
            {
                return "Feedback";
            }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnEmail.Value, "FeedbackEmailAddress", txtEmail.Text.Trim());
            AddModuleSettingToCollection(hdnThankMessage.Value, "FeedbackThankYouMessage", txtThankMessage.Text.Trim());
            AddModuleSettingToCollection(hdnMessage.Value, "FeedbackMessage", txtMessage.Text.Trim());
            // The flag is stored as the text of bool.ToString(), either "True" or "False".
            AddModuleSettingToCollection(requestAccessCodeHiddenField.Value, "IncludeAccessCode", requestAccessCodeCheckBox.Checked.ToString());

            base.OnSave();
        }
    }
}
