/*
 * Edits the search header's five module settings. On the first request, OnInit copies each saved
 * setting's value into its text box or check box and its Id into a paired hidden field. It then
 * sets the no-search-performed message's visibility from its check box. OnSave runs
 * ValidateSettings and, only when that passes, hands each control's value, its hidden Id and the
 * setting name to AddModuleSettingToCollection before calling base.OnSave. The check box handler
 * and LoadNoSearchPerformedMessage share one rule: the message label and box are shown only while
 * the check box is checked.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SearchHeaderSettings : DialogSettingBase
    {
        public override string Title => "Search Header Settings";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Controls are filled only when the request is not a postback, so saved values do not
            // overwrite the user's edits on later requests. The hidden Ids are posted back with
            // the form, which is how OnSave still has them.
            if (!IsPostBack)
            {
                if (Settings != null)
                {
                    foreach(var setting in Settings)
                    {
                            switch(setting.Name)
                            {
                                case "NoSearchResultMessage":
                                    // A null value becomes an empty string. If Settings holds the
                                    // same name twice, the later entry's value and Id win.
                                    noSearchResultsMessage.Text = string.IsNullOrEmpty(setting.Value) ? string.Empty : setting.Value;
                                    noSearchResultsMessageHiddenVal.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                                case "EnableNoSearchPerformedMessage":
                                    SetControlValue(noSearchPerformedChkBox, setting, noSearchPerformedMessageChkBoxHiddenVal);
                                break;
                                case "NoSearchPerformedMessage":
                                    noSearchPerformedMessage.Text = string.IsNullOrEmpty(setting.Value) ? string.Empty : setting.Value;
                                    noSearchPerformedMessageHiddenVal.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                                case "SearchHeaderDisplayCount":
                                    SetControlValue(contentCountChkBox, setting, contentCountChkBoxHiddenVal);
                                break;
                                case "SearchHeaderSubHeading":
                                    subHeadingText.Text = string.IsNullOrEmpty(setting.Value) ? string.Empty : setting.Value;
                                    subHeadingHiddenVal.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            }
                    }
                }

                // This runs after the loop so that it sees the check box state set from the
                // EnableNoSearchPerformedMessage setting.
                LoadNoSearchPerformedMessage();
            }
        }

        public override void OnSave()
        {
            // When validation fails, nothing is added to the collection and base.OnSave is not
            // called; only the error message from ValidateSettings is set.
            if (ValidateSettings())
            {
                AddModuleSettingToCollection(noSearchResultsMessageHiddenVal.Value, "NoSearchResultMessage", noSearchResultsMessage.Text);
                AddModuleSettingToCollection(noSearchPerformedMessageChkBoxHiddenVal.Value, "EnableNoSearchPerformedMessage", GetControlValue(noSearchPerformedChkBox));
                AddModuleSettingToCollection(noSearchPerformedMessageHiddenVal.Value, "NoSearchPerformedMessage", noSearchPerformedMessage.Text);
                AddModuleSettingToCollection(contentCountChkBoxHiddenVal.Value, "SearchHeaderDisplayCount", GetControlValue(contentCountChkBox));
                AddModuleSettingToCollection(subHeadingHiddenVal.Value, "SearchHeaderSubHeading", subHeadingText.Text);
                base.OnSave();
            }
        }

        private bool ValidateSettings()
        {
            var isValid = true;
            // Both checks run before anything is reported. With an empty no-results message and a
            // checked box whose no-search-performed message is empty, the builder holds two lines
            // and a single error message carries both.
            var sb = new System.Text.StringBuilder();

            if (string.IsNullOrEmpty(noSearchResultsMessage.Text))
            {
                sb.AppendLine("Please provide an error message.");
                isValid = false;
            }

            // The no-search-performed text is required only when its check box is checked; when
            // the box is unchecked, an empty text passes.
            if (noSearchPerformedChkBox.Checked && string.IsNullOrEmpty(noSearchPerformedMessage.Text))
            {
                sb.AppendLine("Please provide an error message for no search performed message.");
                isValid = false;
            }

            if (!isValid)
            {
                NotifyHelper.SetMessage(sb.ToString(), "error");
            }

            return isValid;
        }

        protected void noSearchPerformedChkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!noSearchPerformedChkBox.Checked)
            {
                noSearchPerformedMessageLabel.Visible = false;
                noSearchPerformedMessage.Visible = false;
            }
            else
            {
                noSearchPerformedMessageLabel.Visible = true;
                noSearchPerformedMessage.Visible = true;
            }
        }

        private void LoadNoSearchPerformedMessage()
        {
            if (noSearchPerformedChkBox.Checked)
            {
                noSearchPerformedMessageLabel.Visible = true;
                noSearchPerformedMessage.Visible = true;
            }
            else
            {
                noSearchPerformedMessageLabel.Visible = false;
                noSearchPerformedMessage.Visible = false;
            }
        }
    }
}
