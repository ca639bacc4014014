/*
 * Edits the settings of a featured vendor articles module: a page size, an ordered list of article
 * list display settings, a list of article types, a thumbnail size, a synopsis length and two
 * checkboxes. OnInit loads the site's article types and, on first load only, fills the
 * display-setting choices and copies each saved setting into its control. It also stores the
 * setting's Id in a matching hidden field. Click handlers edit the two lists between postbacks.
 * OnSave passes each hidden Id, setting name and current control value to
 * AddModuleSettingToCollection, but only when Validate passes.
 */
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using EvlaRix.Helpers;


namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class FeaturedVendorArticlesSettings : DialogSettingBase
    {
        /// <summary>
        /// Article types of the current site, reloaded in OnInit on every request because the add
        /// handler and DisplaySelectedArticleTypes look names and Ids up here.
        /// </summary>
        ArticleTypeCollection _articleTypes = new ArticleTypeCollection();
        readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        public override string Title => "Featured Vendor Articles Settings";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Runs before the IsPostBack check so the lookup list also exists during postback
            // click handlers.
            _articleTypes = _articleService
                .GetArticleTypes(AdminContext.Current.Site.Id);

            if (!IsPostBack)
            {
                // Must run before the settings loop, so the display-setting drop-down holds its
                // choices when saved values are restored.
                LoadArticleListDisplaySettings();

                //Populate each controls with corresponding saved settings
                Settings.ToList().ForEach(setting =>
                {
                    switch (setting.Name)
                    {
                        case "FeaturedVendorArticlePageSize":
                            pageSizeText.Text = setting.Value;
                            // Each hidden field keeps the saved setting's Id across postbacks so
                            // OnSave can pass it back with the new value.
                            pageSizeTextHidden.Value = setting.Id.ToString();
                            break;
                        case "ArticleListDisplaySettings":
                            DisplayArticleListDisplaySettings(setting);
                            break;
                        //Article Settings
                        case "FeaturedVendorArticlesArticleTypes":
                            DisplaySelectedArticleTypes(setting);
                            break;
                        case "FeaturedVendorArticlesThumbnailImageSize" :
                            LoadFeaturedVendorArticlesThumbnailImageSize(setting);
                            break;
                        case "FeaturedVendorArticlesSynopsisLength":
                            synopsisLengthText.Text = setting.Value;
                            synopsisLengthHidden.Value = setting.Id.ToString();
                            break;
                        case "FeaturedVendorArticlesHideWhenEmpty":
                            // The saved value must be exactly "True" to check the box; any other
                            // text leaves it unchecked.
                            hideWhenEmpty.Checked = setting.Value == "True";
                            hideWhenEmptyHidden.Value = setting.Id.ToString();
                            break;
                        case "FeaturedVendorArticlesUseShortTitle":
                            useShortTitle.Checked = setting.Value == "True";
                            useShortTitleHidden.Value = setting.Id.ToString();
                            break;

                    }
                });
            }
        }

        public override void OnSave()
        {
            // Settings are only collected when validation passes, but base.OnSave below runs
            // either way.
            if (Validate())
            {

                AddModuleSettingToCollection(pageSizeTextHidden.Value, "FeaturedVendorArticlePageSize", pageSizeText.Text);

                AddModuleSettingToCollection(articleDisplaySettingsHidden.Value,
                    "ArticleListDisplaySettings",
                    GetSelectedArticleListDisplaySettings());

                //Save articles setting
                AddModuleSettingToCollection(articleTypeListHidden.Value, "FeaturedVendorArticlesArticleTypes", GetSelectedArticleTypes());
                AddModuleSettingToCollection(thumbSizeHidden.Value, "FeaturedVendorArticlesThumbnailImageSize", thumbImageSizeList.SelectedValue.ToString());
                AddModuleSettingToCollection(synopsisLengthHidden.Value, "FeaturedVendorArticlesSynopsisLength", synopsisLengthText.Text);
                AddModuleSettingToCollection(hideWhenEmptyHidden.Value, "FeaturedVendorArticlesHideWhenEmpty", GetCheckBoxState(hideWhenEmpty));
                AddModuleSettingToCollection(useShortTitleHidden.Value, "FeaturedVendorArticlesUseShortTitle", GetCheckBoxState(useShortTitle));
            }

            base.OnSave();
        }

        /// <summary>
        /// Validate requires at least one chosen display setting; the error text goes to
        /// NotifyHelper as an "error" message.
        /// </summary>
        public override bool Validate()
        {
            var isValid = true;
            var sb = new StringBuilder();

            if (string.IsNullOrEmpty(GetSelectedArticleListDisplaySettings()))
            {
                sb.AppendLine("Please select 'Display Settings'.");
                isValid = false;
            }


            if (!isValid)
            {
                NotifyHelper.SetMessage(sb.ToString(), "error");
            }

            return isValid;
        }

        //Article Settings
        protected void addArticleType_Click(object sender, EventArgs e)
        {
            // Input is trimmed, so " News " is matched as "News".
            string articleTypeName = articleTypeFilter.Text.Trim();

            // Make sure that the filter does not contain empty values.
            if (!string.IsNullOrWhiteSpace(articleTypeName))
            {
                // make sure that the filter does not already exist in the list of selected values.
                var exists = articleTypeList.Items.Cast<ListItem>().FirstOrDefault(at => at.Text.Trim() == articleTypeName) != null;

                // Make sure that the filter is an actual a valid article type for the given site ID.
                var isValidArticleType = _articleTypes.FirstOrDefault(at => at.ArticleTypeName.Trim() == articleTypeName) != null;

                // If all of the above conditions are met. Add the selected value to our visible list.
                if (!exists && isValidArticleType)
                {
                    // The list item shows the typed name, and its value is the article type Id in
                    // invariant form, which GetSelectedArticleTypes later saves.
                    ArticleType articleTypeToAdd = _articleTypes.Single(articleType => articleType.ArticleTypeName == articleTypeName);
                    articleTypeList.Items.Add(new ListItem(articleTypeName, articleTypeToAdd.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            // Reset the selected value in our input field.
            articleTypeFilter.Text = string.Empty;
        }

        protected void removeArticleType_Click(object sender, EventArgs e)
        {
            if (articleTypeList.SelectedIndex != -1)
            {
                articleTypeList.Items.RemoveAt(articleTypeList.SelectedIndex);
            }
        }

        /// <summary>
        /// Produces the article type Ids in list order, joined by GetCommaSeparatedString;
        /// DisplaySelectedArticleTypes reads them back by splitting on commas.
        /// </summary>
        private string GetSelectedArticleTypes()
        {
            return articleTypeList.Items
                .Cast<ListItem>()
                .Select(at => at.Value)
                .GetCommaSeparatedString();
        }

        private void DisplaySelectedArticleTypes(ModuleInstanceSetting setting)
        {
            // Pieces that are not integers, or Ids not among this site's types, are skipped; for
            // "3,abc,7" only 3 and 7 are added, and only if the site has them.
            setting.Value.Split(',')
                .ToList()
                .ForEach(v =>
                {
                    int vInt;

                    if (int.TryParse(v, out vInt))
                    {
                        ArticleType articleType = _articleTypes.FirstOrDefault(at => at.Id == vInt);

                        if (articleType != null)
                        {
                            articleTypeList.Items.Add(new ListItem(articleType.ArticleTypeName, articleType.Id.ToString()));
                        }
                    }
                });

            // Recorded even when no piece matched, so the setting is still updated on save.
            articleTypeListHidden.Value = setting.Id.ToString();
        }

        // Display Settings

        protected void addDisplaySettings_Click(object sender, EventArgs e)
        {
            // A display setting already in the ordered list, matched by value, is not added a
            // second time.
            bool isExisting = articleListDisplaySettingList.Items.Cast<ListItem>().FirstOrDefault(li => li.Value == articleListDisplaySetting.SelectedItem.Value) != null;
            if (!isExisting)
            {
                string val = articleListDisplaySetting.SelectedItem.Value;
                string txt = articleListDisplaySetting.SelectedItem.Text;

                articleListDisplaySettingList.Items.Add(new ListItem(txt, val));
            }
        }

        protected void moveUp_Click(object sender, EventArgs e)
        {
            // Index 0 cannot move up; from index 2, the item is removed and reinserted at 1.
            if (articleListDisplaySettingList.SelectedIndex > 0)
            {
                int insertIndex = articleListDisplaySettingList.SelectedIndex - 1;
                var listItem = articleListDisplaySettingList.Items[articleListDisplaySettingList.SelectedIndex];
                articleListDisplaySettingList.Items.RemoveAt(articleListDisplaySettingList.SelectedIndex);
                articleListDisplaySettingList.Items.Insert(insertIndex, listItem);
            }
        }

        protected void moveDown_Click(object sender, EventArgs e)
        {
            // Requires a selection that is not the last item; from index 1 of 4, the item is
            // removed and reinserted at 2.
            if (articleListDisplaySettingList.SelectedIndex != -1 &&
                articleListDisplaySettingList.SelectedIndex != articleListDisplaySettingList.Items.Count - 1)
            {
                int insertIndex = articleListDisplaySettingList.SelectedIndex + 1;
                var listItem = articleListDisplaySettingList.Items[articleListDisplaySettingList.SelectedIndex];
                articleListDisplaySettingList.Items.RemoveAt(articleListDisplaySettingList.SelectedIndex);
                articleListDisplaySettingList.Items.Insert(insertIndex, listItem);
            }

        }

        protected void remove_Click(object sender, EventArgs e)
        {
            if (articleListDisplaySettingList.SelectedIndex != -1)
            {
                articleListDisplaySettingList.Items.RemoveAt(articleListDisplaySettingList.SelectedIndex);
            }
        }

        private void DisplayArticleListDisplaySettings(ModuleInstanceSetting setting)
        {
            // The list is cleared first so the saved order replaces anything already shown.
            articleListDisplaySettingList.Items.Clear();
            articleDisplaySettingsHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

            //setting.Value is comma delimited numbers that came from the corresponding ArticleListDisplaySetting value.
            setting.Value.Split(',').ToList().ForEach(
                value => articleListDisplaySettingList.Items.Add(new ListItem(
                        ((ArticleListDisplaySetting)int.Parse(value)).ArticleListDisplaySettings(),
                        value)));

        }

        private void LoadArticleListDisplaySettings()
        {
            //remove all items
            articleListDisplaySetting.Items.Clear();
            // Casting the enum values to int lets each value be compared and stored as its number,
            // written in invariant form.
            Enum.GetValues(typeof(ArticleListDisplaySetting)).Cast<int>().ToList().ForEach(value =>
                {
                    //Don't add ArticleListDisplaySetting.None and ArticleListDisplaySetting.Version
                    if (value != (int)ArticleListDisplaySetting.None && value != (int)ArticleListDisplaySetting.Version)
                    {
                        string id = value.ToString(CultureInfo.InvariantCulture);
                        string text = ((ArticleListDisplaySetting) value).ArticleListDisplaySettings();
                        articleListDisplaySetting.Items.Add(new ListItem(text, id));
                    }
                });

        }

        /// <summary>
        /// The list order is kept, so move up and move down change the saved order.
        /// </summary>
        private string GetSelectedArticleListDisplaySettings()
        {
            return articleListDisplaySettingList.Items.Cast<ListItem>().ToList().Select(li => li.Value).GetCommaSeparatedString();
        }

        private void LoadFeaturedVendorArticlesThumbnailImageSize(ModuleInstanceSetting setting)
        {
            if (setting != null)
            {
                // The saved size is applied, and its Id recorded, only when the drop-down has an
                // item with that exact value; otherwise thumbSizeHidden is left unchanged.
                var item = thumbImageSizeList.Items.FindByValue(setting.Value);
                if (item != null)
                {
                    thumbSizeHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                    thumbImageSizeList.SelectedValue = item.Value;
                }
            }
        }
    }
}
