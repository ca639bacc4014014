/*
 * Edits the settings of a category list filtered by article type: an article type list, a landing
 * page, a page size and three checkbox options. The article types are kept in a list box. OnInit
 * reads each stored setting by name, putting its value in the matching control and its Id in a
 * hidden field, and only then calls base.OnInit. The add and remove buttons edit the list box
 * across postbacks. OnSave refuses to save while the list is empty; otherwise it writes the list
 * box values as a comma-separated Id string plus the other controls' values, each with its hidden
 * Id, then calls base.OnSave.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Helpers;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ArticleTypeAssociatedCategoryListSettings : DialogSettingBase
    {
        /// <summary>
        /// Created once per control instance and used only to turn stored article type Ids into
        /// names.
        /// </summary>
        private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        public override string Title
        {
            get
            {
                return "Article Type Associated Category List Settings";
            }
        }

        /// <summary>
        /// Adds the typed name as a new item whose value is read from articleTypeHidden rather than
        /// looked up here. Blank input and a name already present (matched by item text) are
        /// ignored, and the text box is cleared either way.
        /// </summary>
        protected void addArticleTypeButton_Click(object sender, EventArgs e)
        {
            string newArticleType = articleTypeFileterTextBox.Text.Trim();

            if (!string.IsNullOrEmpty(newArticleType) && articleTypeListBox.Items.FindByText(newArticleType) == null)
            {
                articleTypeListBox.Items.Add(new ListItem(newArticleType, articleTypeHidden.Value));
            }

            articleTypeFileterTextBox.Text = string.Empty;
        }

        protected void removeArticleTypeButton_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so the click then does nothing.
            if (articleTypeListBox.SelectedIndex != -1)
            {
                articleTypeListBox.Items.RemoveAt(articleTypeListBox.SelectedIndex);
            }
        }

        #region base overrides

        protected override void OnInit(EventArgs e)
        {
            // Setting names not in the switch are skipped. Each matched case stores the setting Id
            // in a hidden field so OnSave can pass it back with the new value.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting modelInstanceSetting in Settings)
                {
                    string hiddenValue = modelInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);

                    switch (modelInstanceSetting.Name)
                    {
                        case "ArticleTypeAssociatedCategoryListArticleTypes":
                            articleTypeListSettingHidden.Value = hiddenValue;
                            SetFilterArticleTypes(modelInstanceSetting.Value);
                            break;

                        case "ArticleTypeAssociatedCategoryListLandingPage":
                            articleListLandingPageHidden.Value = hiddenValue;
                            articleListLandingPageTextBox.Text = modelInstanceSetting.Value;
                            break;

                        case "ArticleTypeAssociatedCategoryListPageSize":
                            pageSizeHidden.Value = hiddenValue;
                            pageSizeTextBox.Text = modelInstanceSetting.Value;
                            break;

                        case "ArticleTypeAssociatedCategoryListDisplayPagerOnTop":
                            SetCheckBoxState(displayPagingOnTopCheckBox, displayPagingOnTopHidden, modelInstanceSetting);
                            break;

                        case "ArticleTypeAssociatedCategoryListDisplayPagerOnBottom":
                            SetCheckBoxState(displayPagingOnBottomCheckBox, displayPagingOnBottomHidden, modelInstanceSetting);
                            break;

                        case "ArticleTypeAssociatedCategoryListOpenLinkInNewWindow":
                            SetCheckBoxState(openInNewWindowCheckBox, openInNewWindowHidden, modelInstanceSetting);
                            break;
                    }
                }
            }

            base.OnInit(e);
        }

        private void SetFilterArticleTypes(string filterArticleTypeIds)
        {
            // There should be zero or more selected Article types in the setting value. 
            // If its not blank/null, it should be comms separated list.
            // int.Parse will throw exception if there are invalid values. 

            if (!string.IsNullOrWhiteSpace(filterArticleTypeIds))
            {
                // Ids are matched against this site's article types. Ids with no match are dropped
                // silently, and items appear in the service's order rather than the stored order.
                var allArticleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
                // This is lazy: int.Parse runs only when the Where below enumerates it, once per
                // article type checked. A bad Id therefore throws only if the site has article
                // types.
                var articleTypeIds = filterArticleTypeIds.Split(',').Select(int.Parse);

                // When the site has no article types, the list box keeps whatever it held.
                if (allArticleTypes != null && allArticleTypes.Any())
                {
                    articleTypeListBox.Items.Clear();
                    articleTypeListBox.Items.AddRange(
                     allArticleTypes.Where(x => articleTypeIds.Contains(x.Id))
                                    .Select(x => new ListItem { Text = x.ArticleTypeName, Value = x.Id.ToString(CultureInfo.InvariantCulture) }).ToArray());
                }
            }
        }

        public override void OnSave()
        {
            // On failure nothing is added, base.OnSave is not called, and the error is shown
            // through NotifyHelper.
            if (ValidateSettings())
            {
                AddModuleSettingToCollection(articleTypeListSettingHidden.Value, "ArticleTypeAssociatedCategoryListArticleTypes", GetSelectedArticleTypeIdList());
                AddModuleSettingToCollection(articleListLandingPageHidden.Value, "ArticleTypeAssociatedCategoryListLandingPage", articleListLandingPageTextBox.Text);
                AddModuleSettingToCollection(pageSizeHidden.Value, "ArticleTypeAssociatedCategoryListPageSize", pageSizeTextBox.Text);
                AddModuleSettingToCollection(displayPagingOnTopHidden.Value, "ArticleTypeAssociatedCategoryListDisplayPagerOnTop", GetCheckBoxState(displayPagingOnTopCheckBox));
                AddModuleSettingToCollection(displayPagingOnBottomHidden.Value, "ArticleTypeAssociatedCategoryListDisplayPagerOnBottom", GetCheckBoxState(displayPagingOnBottomCheckBox));
                AddModuleSettingToCollection(openInNewWindowHidden.Value, "ArticleTypeAssociatedCategoryListOpenLinkInNewWindow", GetCheckBoxState(openInNewWindowCheckBox));

                base.OnSave();
            }
        }

        private bool ValidateSettings()
        {
            var result = true;
            // Only the article type list is checked here.
            if (articleTypeListBox.Items.Count == 0)
            {
                NotifyHelper.SetMessage("Please add 'Article Type(s)' to list filter.", "error");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Joins the list box values in display order with commas and no spaces. Values 3, 7 and 12
        /// give "3,7,12", one value gives "3", and an empty list gives an empty string.
        /// </summary>
        private string GetSelectedArticleTypeIdList()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < articleTypeListBox.Items.Count; i++)
            {
                // The first value is appended bare so the string has no leading comma.
                if (i == 0)
                {
                    sb.Append(articleTypeListBox.Items[i].Value);
                }
                else
                {
                    sb.Append("," + articleTypeListBox.Items[i].Value);
                }
            }

            return sb.ToString();
        }

        #endregion base overrides
    }
}
