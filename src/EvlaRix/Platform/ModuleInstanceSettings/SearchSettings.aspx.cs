/*
 * A settings dialog for a search module with an auto-complete checkbox and a header truncation
 * length that is shown only while auto-complete is checked. Init loads both stored values, with
 * the checkbox defaulting to "False", then applies the visibility rule; the checkbox change
 * handler reapplies it on postback.
 */
using System;

using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SearchSettings : DialogSettingBase
    {
        public override string Title
        {
            get { return "Search module settings"; }
        }

        #region page lifecycle

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ShowCheckBoxSetting("SearchAutoComplete", chkAutoComplete, hdnAutoComplete, "False");
            ShowTextBoxSetting("SearchHeaderTruncationLength", txtSearchTruncation, hdnSearchTruncation);
            // Runs after the checkbox is loaded, so the visibility reflects the stored value.
            DisplayDependedntSettings();
        }

        #endregion

        #region methods

        private void DisplayDependedntSettings()
        {
            ltlSearchTruncation.Visible = false;
            txtSearchTruncation.Visible = false;

            if (chkAutoComplete.Checked)
            {
                ltlSearchTruncation.Visible = true;
                txtSearchTruncation.Visible = true;
            }
        }

        #endregion

        #region save

        public override void OnSave()
        {

            AddCheckBoxSetting("SearchAutoComplete", chkAutoComplete, this.hdnAutoComplete);
            // The length is saved trimmed even while its box is hidden.
            AddModuleSettingToCollection(hdnSearchTruncation.Value, "SearchHeaderTruncationLength", txtSearchTruncation.Text.Trim());

            base.OnSave();
        }

        #endregion

        #region events

        protected void chkAutoComplete_CheckedChange(object sender, EventArgs e)
        {
            DisplayDependedntSettings();
        }

        #endregion
    }
}
