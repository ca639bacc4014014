/*
 * Edits a randomized article list: the article count, a minimum and a maximum randomization
 * number, the synopsis length, the thumbnail size, and an ordered list of display items. OnInit
 * copies the stored values into the controls, keeping each setting's Id in a hidden field. It then
 * fills the drop-down list of display items that can be added. The button handlers add, move and
 * remove entries in the ordered list box. OnSave runs ValidateSettings first and writes the
 * settings, including the base save, only when every check passes. Failures are reported through
 * NotifyHelper instead of being thrown.
 */
#region

using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Web.UI.Articles;

#endregion

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class RandomizedArticleListSettings
        : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "RandomizedArticleListNumberofArticles":

                            txtNumberOfArticles.Text = setting.Value;
                            hdnNumberOfArticles.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

                            break;

                        case "MaximumRandomizationNumberArticleList":

                            txtMaxRandomNumber.Text = setting.Value;
                            hdnMaxRandomNumber.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

                            break;

                        case "MinimumRandomizationNumberArticleList":
                            txtMinRandomNumber.Text = setting.Value;
                            hdnMinRandomNumber.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "RandomizedArticleSynopsisLength":
                            txtSynopsisLength.Text = setting.Value;
                            hdnSynopsisLength.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "RandomizedArticleListThumbnailSize":

                            hdnThumbSize.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            // The stored thumbnail size has to be one of the values already in
                            // ddlThumbSize for the selection to apply.
                            ddlThumbSize.SelectedValue = setting.Value;

                            break;

                        case "RandomizedArticleListDisplaySettings":

                            // The stored display setting is expanded into the ordered list box
                            // rather than copied into a single control.
                            DisplayArticleListDisplaySettings(setting);

                            break;
                    }
                }
                // This sits inside the null check, so the list of display items that can be added
                // is filled only when Settings is not null.
                LoadArticleListDisplaySettings();
            }
        }

        #region Display overview

        /// <summary>
        /// Clearing first keeps items from piling up if the list is loaded again. Each entry's key
        /// becomes the item value and the entry's text becomes the item text.
        /// </summary>
        private void LoadArticleListDisplaySettings()
        {
            ddlArticleListDisplaySetting.Items.Clear();

            NameValueCollection settings = ArticleListSettingsHelper.GetArticleListDisplayItemsForRandomizedArticles();

            foreach (String key in settings.AllKeys)
            {
                ddlArticleListDisplaySetting.Items.Add(new ListItem(settings[key], key));
            }
        }

        /// <summary>
        /// The ArticleListSettingsHelper builds the saved value from the items of the list box in
        /// their current order, so the order set with the move buttons is what gets stored.
        /// </summary>
        private String GetArticleListDisplaySettingValue()
        {
            return ArticleListSettingsHelper.GetSettingValue(lstArticleListDisplaySetting);
        }

        protected void btnAddDisplaySettings_Click(object sender, EventArgs e)
        {
            // Duplicates are checked by the selected item's text, not its value, against what is
            // already in the list box.
            if (!IsItemAdded(ddlArticleListDisplaySetting.SelectedItem.Text, lstArticleListDisplaySetting))
            {
                String value = ddlArticleListDisplaySetting.SelectedItem.Value;

                String text = ddlArticleListDisplaySetting.SelectedItem.Text;

                lstArticleListDisplaySetting.Items.Add(new ListItem(text, value));
            }
        }

        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            // The index is -1 when nothing is selected, and 0 means the item is already at the
            // top, so neither case moves anything.
            if (lstArticleListDisplaySetting.SelectedIndex != -1 && lstArticleListDisplaySetting.SelectedIndex != 0)
            {
                // The target index is worked out before removal. With [A, B, C] and C selected at
                // 2, C is removed and inserted at 1, giving [A, C, B].
                int destinationIndex = lstArticleListDisplaySetting.SelectedIndex - 1;

                ListItem itemToMove = lstArticleListDisplaySetting.Items[lstArticleListDisplaySetting.SelectedIndex];

                lstArticleListDisplaySetting.Items.RemoveAt(lstArticleListDisplaySetting.SelectedIndex);

                lstArticleListDisplaySetting.Items.Insert(destinationIndex, itemToMove);
            }
        }

        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            // The last index is excluded, so after removal the insert position is never beyond the
            // end of the shortened list.
            if (lstArticleListDisplaySetting.SelectedIndex != -1 &&
                lstArticleListDisplaySetting.SelectedIndex != lstArticleListDisplaySetting.Items.Count - 1)
            {
                // With [A, B, C] and A selected at 0, A is removed to leave [B, C] and inserted at
                // 1, giving [B, A, C].
                int destinationIndex = lstArticleListDisplaySetting.SelectedIndex + 1;

                ListItem itemToMove = lstArticleListDisplaySetting.Items[lstArticleListDisplaySetting.SelectedIndex];

                lstArticleListDisplaySetting.Items.RemoveAt(lstArticleListDisplaySetting.SelectedIndex);

                lstArticleListDisplaySetting.Items.Insert(destinationIndex, itemToMove);
            }
        }

        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstArticleListDisplaySetting.SelectedIndex != -1)
            {
                lstArticleListDisplaySetting.Items.RemoveAt(lstArticleListDisplaySetting.SelectedIndex);
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// Every check runs even after one fails, so the user sees all the problems at once. Each
        /// failure posts a message with an "error" or "warning" level and clears isValid.
        /// </summary>
        private Boolean ValidateSettings()
        {
            Boolean isValid = true;

            var settingList = new ArticleListDisplaySettingCollection();

            foreach (ListItem item in lstArticleListDisplaySetting.Items)
            {
                // Each item's text is converted through EnumHelper, and only the resulting count
                // is used below.
                settingList.Add((ArticleListDisplaySetting) EnumHelper.GetArticleListDisplaySettings(item.Text));
            }

            if (settingList.Count == 0)
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("Please select 'Article list display settings'.", "error");

                isValid = false;
            }
            //validate for maximum randomization number
            if (String.IsNullOrEmpty(txtMaxRandomNumber.Text))
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("Please add a maximum number for the randomization", "warning");
                isValid = false;
            }
            //validate for minimum randomization number
            if (String.IsNullOrEmpty(txtMinRandomNumber.Text))
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("Please add a minimum number for the randomization", "warning");
                isValid = false;
            }
            //validate for number of articles.
            if (String.IsNullOrEmpty(txtNumberOfArticles.Text))
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("Please enter 'Number of articles'.", "error");

                isValid = false;
            }
            //validate whether Minimum randomization number is less than Maximum randomization number or not.
            if (!String.IsNullOrEmpty(txtMaxRandomNumber.Text) && !String.IsNullOrEmpty(txtMinRandomNumber.Text))
            {
                // Equal values fail, since the maximum must be strictly greater. A maximum of 10
                // with a minimum of 10 is rejected, while 10 with 3 passes.
                if (Convert.ToInt32(txtMaxRandomNumber.Text, CultureInfo.InvariantCulture) <= Convert.ToInt32(txtMinRandomNumber.Text, CultureInfo.InvariantCulture))
                {
                    EvlaRix.Helpers.NotifyHelper.SetMessage("The maximum number should be greater than the minimum number for randomization", "error");
                    isValid = false;
                }
            }
            return isValid;
        }

        private void DisplayArticleListDisplaySettings(ModuleInstanceSetting setting)
        {
            // The list box is cleared so the stored items replace anything already shown instead
            // of being added to it.
            lstArticleListDisplaySetting.Items.Clear();

            hdnArticleDisplaySettingsValue.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

            // The helper's GetArticleListDisplaySettingName method is wrapped as a delegate, which
            // SetSettingValue uses to turn the stored value into list items.
            var displayArticleListDisplaySettingName = new ArticleListSettingName(ArticleListSettingsHelper.GetArticleListDisplaySettingName);

            ArticleListSettingsHelper.SetSettingValue(setting.Value, lstArticleListDisplaySetting, displayArticleListDisplaySettingName);
        }

        public override string Title
        {
            get { return "Randomized Article List"; }
        }

        public override void OnSave()
        {
            // When validation fails, nothing is passed to the collection and base.OnSave is
            // skipped, so the user's entries stay in the controls to be corrected.
            if (ValidateSettings())
            {
                AddModuleSettingToCollection(hdnNumberOfArticles.Value, "RandomizedArticleListNumberofArticles", txtNumberOfArticles.Text);
                AddModuleSettingToCollection(hdnMaxRandomNumber.Value, "MaximumRandomizationNumberArticleList", txtMaxRandomNumber.Text);
                AddModuleSettingToCollection(hdnMinRandomNumber.Value, "MinimumRandomizationNumberArticleList", txtMinRandomNumber.Text);
                // Only the synopsis length is trimmed; the other text values are passed as
                // entered.
                AddModuleSettingToCollection(hdnSynopsisLength.Value, "RandomizedArticleSynopsisLength", txtSynopsisLength.Text.Trim());
                AddModuleSettingToCollection(hdnThumbSize.Value, "RandomizedArticleListThumbnailSize", ddlThumbSize.SelectedValue);
                AddModuleSettingToCollection(hdnArticleDisplaySettingsValue.Value, "RandomizedArticleListDisplaySettings", GetArticleListDisplaySettingValue());

                base.OnSave();
            }
        }
        #endregion
    }
}
