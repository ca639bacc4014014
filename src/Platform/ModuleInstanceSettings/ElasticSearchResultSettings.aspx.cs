/*
 * Runs the settings dialog for an Elastic Search results module. OnInit builds the content-type
 * list, loads the site's article types, then walks the stored settings, copying each value into
 * its control and keeping the setting's id in a paired hidden field. After that pass it shows or
 * hides the article-only and all-content-only controls and fills the image-size list for the
 * selected content type. Postback handlers edit the article-type and section list boxes and toggle
 * dependent fields. OnSave writes each control back with its hidden id, then calls the base save.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Articles;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ElasticSearchResultSettings : DialogSettingBase
    {
        /// <summary>
        /// Item value of the "All Content" entry in ddlContentType. OnSave and
        /// ToggleDisplayArticleTypeNames compare the selected value with its text form to decide
        /// whether the article type display names apply.
        /// </summary>
        private const int AllContentKey = 40;
        /// <summary>
        /// A selected value equal to this makes OnSave skip the content type and every setting that
        /// depends on it.
        /// </summary>
        private const string NoContentSelectedKey = "-1";

        /// <summary>
        /// Article types of the current site, used to turn type names into ids and back. The list
        /// is empty until OnInit loads it.
        /// </summary>
        private ArticleTypeCollection _articleTypes = new ArticleTypeCollection();
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        /// <summary>
        /// Order matters here. The content types must exist before a stored value is selected, and
        /// _articleTypes must be loaded before the switch so that stored type ids can be matched to
        /// names.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            
            LoadContentTypes();

            _articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting moduleInstanceSetting in Settings)
                {
                    // Each case copies the stored value into its control and puts the setting's id
                    // in a hidden field. OnSave hands that id back to AddModuleSettingToCollection
                    // together with the edited value. Setting names with no case are ignored here.
                    switch (moduleInstanceSetting.Name)
                    {
                        case "ElasticSearchResultContentType":
                            ddlContentType.SelectedValue = moduleInstanceSetting.Value;
                            hdnContentType.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "ElasticSearchNumberOfResults":
                            txtModuleResults.Text = moduleInstanceSetting.Value;
                            hdnModuleResults.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "ElasticSearchTotalResults":
                            txtModuleTotalResults.Text = moduleInstanceSetting.Value;
                            hdnModuleTotalResults.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;

                        // Checkbox settings go through SetCheckBoxState, which receives both the
                        // checkbox and its hidden id field.
                        case "ElasticSearchGroupArticles":
                            SetCheckBoxState(chkGroupByType, hdnGroupByType, moduleInstanceSetting);
                            break;

                        // The value is a comma-separated list of article type ids, which
                        // SetSelectedArticleTypeList turns back into named list items.
                        case "ElasticSearchArticleTypeList":
                            hdnArticleType.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            SetSelectedArticleTypeList(moduleInstanceSetting.Value, lstArticleType);
                            break;

                        case "SortByArticlePublishedDate":
                            SetCheckBoxState(chkSortByPublishedDate, hdnSortByPublishedDate, moduleInstanceSetting);
                            break;

                        case "SearchHeaderLinkText":
                            searchHeaderLinkTextHidden.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            searchHeaderLinkText.Text = moduleInstanceSetting.Value;
                            break;
                        case "ElasticSearchDisplaySynopsis":
                            SetCheckBoxState(chkDisplaySyposis, hdnDisplaySyposis, moduleInstanceSetting);
                            break;
                        case "ElasticSearchSynopsisLength":
                            txtSynopsisLength.Text = moduleInstanceSetting.Value;
                            hdnSynopsisLength.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ElasticSearchShowReadmoreLink":
                            SetCheckBoxState(chkShowReadmoreLink, hdnShowReadmoreLink, moduleInstanceSetting);
                            break;
                        case "ElasticSearchReadmoreText":
                            txtReadmoreText.Text = moduleInstanceSetting.Value;
                            hdnReadmoreText.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "DisplayElasticSearchItemContentType":
                            SetCheckBoxState(chkDisplayItemContentType, hdnDisplayItemContentType, moduleInstanceSetting);
                            break;
                        case "ShowDefaultElasticSearchResultTitle":
                            SetCheckBoxState(chkDefaultTitle, hdnDefaultTitle, moduleInstanceSetting);
                            break;
                        case "DisplayElasticSearchArticleTypeNames":
                            hdnDisplayArticleTypeNames.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            SetSelectedArticleTypeList(moduleInstanceSetting.Value, lstDisplayArticleTypeNames);
                            break;
                        // Stored sections are pipe-separated, and SetArticleSectionsList rebuilds
                        // the list box from them.
                        case "ElasticSearchDisplayArticleSections":
                            hdnDisplayArticleSections.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            SetArticleSectionsList(moduleInstanceSetting.Value, lstDisplayArticleSections);
                            break;
                        case "ElasticSearchDisplayProductVendors":
                            SetCheckBoxState(chkShowVendor, hdnShowVendor, moduleInstanceSetting);
                            break;
                        case "ElasticSearchShowReviewRatings":
                            SetCheckBoxState(chkShowReviewRatings, hdnShowReviewRatings, moduleInstanceSetting);
                            break;
                        case "ElasticSearchRatingsPropertyName":
                            txtRatingPropertyName.Text = moduleInstanceSetting.Value;
                            hdnRatingPropertyName.Value = moduleInstanceSetting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                    }
                }
            }
            // These calls run after the loop because they read the restored selection and checkbox
            // states. With no stored settings they work from the control defaults.
            DisplayArticleOptions(ddlContentType.SelectedValue);
            LoadImageSizeDropdown();
            SetDependantTextboxStatus();
            ToggleDisplayArticleTypeNames(chkDisplayItemContentType.Checked);
        }

        /// <summary>
        /// Enables the synopsis length and read-more text boxes according to their checkboxes once
        /// the settings are restored. The checkedChange handlers keep them in step on later
        /// postbacks.
        /// </summary>
        private void SetDependantTextboxStatus()
        {
            txtSynopsisLength.Enabled = chkDisplaySyposis.Checked;
            txtReadmoreText.Enabled = chkShowReadmoreLink.Checked;
        }

        /// <summary>
        /// Builds the content-type choices: the All Content entry under AllContentKey, then five
        /// ContentType members whose item values are their GetHashCode results.
        /// LoadImageSizeDropdown later parses the selected value back into a ContentType.
        /// </summary>
        private void LoadContentTypes()
        {
            string allContent = "All Content";
            
            ddlContentType.Items.Add(new ListItem(allContent,
                                                  AllContentKey.ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Product.ToString(),
                                                  ContentType.Product.GetHashCode().ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Vendor.ToString(),
                                                  ContentType.Vendor.GetHashCode().ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Article.ToString(),
                                                  ContentType.Article.GetHashCode().ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Event.ToString(),
                                                  ContentType.Event.GetHashCode().ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.GalleryPhoto.ToString(),
                                                  ContentType.GalleryPhoto.GetHashCode().ToString(CultureInfo.InvariantCulture)));            
        }

        /// <summary>
        /// Caption of the dialog, returned as a fixed string.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Elastic Search Results";
            }
        }

        /// <summary>
        /// Writes settings back through AddModuleSettingToCollection, passing the id held in each
        /// hidden field. Content-specific settings are written only when the selection is not
        /// NoContentSelectedKey. The counts, image size, synopsis, read-more and flag settings
        /// further down are written for any selection.
        /// </summary>
        public override void OnSave()
        {
            if (ddlContentType.SelectedValue != NoContentSelectedKey)
            {
                AddModuleSettingToCollection(hdnContentType.Value, "ElasticSearchResultContentType", ddlContentType.SelectedValue);

                // Article-only settings are grouping, the ordered type id list, the displayed
                // sections and review ratings. These match the controls that DisplayArticleOptions
                // shows only for Article.
                var articlesContentType = ContentType.Article.GetHashCode().ToString(CultureInfo.CurrentCulture);

                if (ddlContentType.SelectedValue == articlesContentType)
                {
                    var groupByType = GetCheckBoxState(chkGroupByType);
                    AddModuleSettingToCollection(hdnGroupByType.Value, "ElasticSearchGroupArticles", groupByType);
                    string articleTypeCollection = GetSelectedArticleTypeIdList(lstArticleType);
                    AddModuleSettingToCollection(hdnArticleType.Value, "ElasticSearchArticleTypeList", articleTypeCollection);

                    string displayArticleSections = GetListBoxValues(lstDisplayArticleSections);
                    AddModuleSettingToCollection(hdnDisplayArticleSections.Value, "ElasticSearchDisplayArticleSections", displayArticleSections);

                    AddModuleSettingToCollection(hdnRatingPropertyName.Value, "ElasticSearchRatingsPropertyName", txtRatingPropertyName.Text.Trim());
                    string showRatings = GetCheckBoxState(chkShowReviewRatings);
                    AddModuleSettingToCollection(hdnShowReviewRatings.Value, "ElasticSearchShowReviewRatings", showRatings);
                }
                // Display article type names apply only to All Content, where
                // ToggleDisplayArticleTypeNames shows that list.
                var allContentKey = AllContentKey.ToString(CultureInfo.CurrentCulture);
                if (ddlContentType.SelectedValue == allContentKey)
                {
                    string displayArticleTypeCollection = GetSelectedArticleTypeIdList(lstDisplayArticleTypeNames);
                    AddModuleSettingToCollection(hdnDisplayArticleTypeNames.Value, "DisplayElasticSearchArticleTypeNames", displayArticleTypeCollection);
                }
                
            }
            // Result counts and the texts below are trimmed before saving, so surrounding spaces
            // are dropped.
            AddModuleSettingToCollection(hdnModuleResults.Value, "ElasticSearchNumberOfResults", txtModuleResults.Text.Trim());
            AddModuleSettingToCollection(hdnModuleTotalResults.Value, "ElasticSearchTotalResults", txtModuleTotalResults.Text.Trim());
            string sortByPublishDate = GetCheckBoxState(chkSortByPublishedDate);
            AddModuleSettingToCollection(hdnSortByPublishedDate.Value, "SortByArticlePublishedDate", sortByPublishDate);
            
            // A blank header link text adds no setting for that name.
            if(!string.IsNullOrEmpty(searchHeaderLinkText.Text.Trim()))
            {
            AddModuleSettingToCollection(searchHeaderLinkTextHidden.Value, "SearchHeaderLinkText", searchHeaderLinkText.Text.Trim());
            }
            // The image size has no case in OnInit's switch. Its stored selection is restored by
            // ShowDropdownListSetting in LoadImageSizeDropdown, which is given the same hidden
            // field.
            AddModuleSettingToCollection(imageSizeHidden.Value, "ElasticSearchResultImageSizes", imageSizeDropDown.SelectedValue);

            AddModuleSettingToCollection(hdnDisplaySyposis.Value, "ElasticSearchDisplaySynopsis", GetCheckBoxState(chkDisplaySyposis));
            AddModuleSettingToCollection(hdnSynopsisLength.Value, "ElasticSearchSynopsisLength", txtSynopsisLength.Text.Trim());
            AddModuleSettingToCollection(hdnShowReadmoreLink.Value, "ElasticSearchShowReadmoreLink", GetCheckBoxState(chkShowReadmoreLink));
            AddModuleSettingToCollection(hdnReadmoreText.Value, "ElasticSearchReadmoreText", txtReadmoreText.Text.Trim());

            string showContentItemType = GetCheckBoxState(chkDisplayItemContentType);
            AddModuleSettingToCollection(hdnDisplayItemContentType.Value, "DisplayElasticSearchItemContentType", showContentItemType);

            string showDefaultTitle = GetCheckBoxState(chkDefaultTitle);
            AddModuleSettingToCollection(hdnDefaultTitle.Value, "ShowDefaultElasticSearchResultTitle", showDefaultTitle);

            string showVendor = GetCheckBoxState(chkShowVendor);
            AddModuleSettingToCollection(hdnShowVendor.Value, "ElasticSearchDisplayProductVendors", showVendor);
            

            base.OnSave();
        }

        
        /// <summary>
        /// Hides every article-only control first, then shows them again only when contentType is
        /// the Article value, so switching away from Article hides them all. The rating property
        /// row then follows chkShowReviewRatings rather than the content type alone.
        /// </summary>
        private void DisplayArticleOptions(string contentType)
        {
            ltlGroupByType.Visible = false;
            chkGroupByType.Visible = false;
            ltlArticleType.Visible = false;
            lstArticleType.Visible = false;
            btnAddArticleType.Visible = false;
            btnRemoveArticleType.Visible = false;
            txtArticleTypeFilter.Visible = false;
            btnMoveUp.Visible = false;
            btnMoveDown.Visible = false;
            sortByArticlePublishedDateRaw.Visible = false;
            ltlDisplayArticleSections.Visible = false;
            txtDisplayArticleSections.Visible = false;
            btnAddDisplayArticleSections.Visible = false;
            lstDisplayArticleSections.Visible = false;
            btnRemoveDisplayArticleSections.Visible = false;
            trReivew.Visible = false;
            trRatingName.Visible = false;

            var articlesContentType = ContentType.Article.GetHashCode().ToString(CultureInfo.CurrentCulture);
            
            if (contentType == articlesContentType)
            {
                ltlGroupByType.Visible = true;
                chkGroupByType.Visible = true;
                ltlArticleType.Visible = true;
                lstArticleType.Visible = true;
                btnAddArticleType.Visible = true;
                btnRemoveArticleType.Visible = true;
                txtArticleTypeFilter.Visible = true;
                btnMoveUp.Visible = true;
                btnMoveDown.Visible = true;
                sortByArticlePublishedDateRaw.Visible = true;
                ltlDisplayArticleSections.Visible = true;
                txtDisplayArticleSections.Visible = true;
                btnAddDisplayArticleSections.Visible = true;
                lstDisplayArticleSections.Visible = true;
                btnRemoveDisplayArticleSections.Visible = true;
                trReivew.Visible = true;
                ToggleRatingPropertyName(chkShowReviewRatings.Checked);
            }
        }

        /// <summary>
        /// Compares the trimmed stored name with the given name, case-sensitively. Callers pass
        /// already trimmed text, so a stored " News " matches the input "News".
        /// </summary>
        private bool IsInArticleTypes(string articleTypeName)
        {
            foreach (ArticleType articleType in _articleTypes)
            {
                if (articleType.ArticleTypeName.Trim() == articleTypeName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps every item in the list box, selected or not, to its article type id by exact name
        /// and joins the ids in list order with commas. With items "News" (id 3) and "Blog" (id 7)
        /// the result is "3,7", and an empty list gives an empty string.
        /// </summary>
        private string GetSelectedArticleTypeIdList(ListBox listBox)
        {
            StringBuilder selectedItems = new StringBuilder();

            for (int i = 0; i < listBox.Items.Count; i++)
            {
                ListItem listItem = listBox.Items[i];

                foreach (ArticleType articleType in _articleTypes)
                {
                    if (articleType.ArticleTypeName == listItem.Text)
                    {
                        selectedItems.Append(articleType.Id.ToString(CultureInfo.InvariantCulture));
                        break;
                    }
                }

                if (i != listBox.Items.Count - 1)
                {
                    selectedItems.Append(",");
                }
            }
            return selectedItems.ToString();
        }

        /// <summary>
        /// Appends one item per stored id that matches a loaded article type, in stored order, so
        /// "7,3" gives Blog then News. A null or empty list adds nothing, and a non-numeric entry
        /// makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private void SetSelectedArticleTypeList(string articleTypeList, ListBox listBox)
        {
            if (!string.IsNullOrEmpty(articleTypeList))
            {

                string[] articleTypes = articleTypeList.Split(',');

                for (int i = 0; i < articleTypes.Length; i++)
                {
                    foreach (ArticleType articleType in _articleTypes)
                    {
                        if (articleType.Id == Convert.ToInt32(articleTypes[i], CultureInfo.InvariantCulture))
                        {
                            listBox.Items.Add(new ListItem(articleType.ArticleTypeName, articleType.Id.ToString(CultureInfo.InvariantCulture)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the typed name only if it is non-blank, not already listed and a known article
        /// type. The new item keeps the trimmed input as its text and the type id as its value. The
        /// filter box is cleared whether or not an item was added.
        /// </summary>
        protected void btnAddArticleType_Click(object sender, EventArgs e)
        {
            string articleTypeName = txtArticleTypeFilter.Text.Trim();
            if (!string.IsNullOrEmpty(articleTypeName) && !IsContainListItem(lstArticleType, articleTypeName))
            {
                if (IsInArticleTypes(articleTypeName))
                {
                    // First finds an item here because IsInArticleTypes has just matched with the
                    // same comparison.
                    ArticleType articleType = _articleTypes.First(at => at.ArticleTypeName.Trim() == articleTypeName);

                    lstArticleType.Items.Add(new ListItem(articleTypeName, articleType.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            txtArticleTypeFilter.Text = string.Empty;
        }

        protected void btnRemoveArticleType_Click(object sender, EventArgs e)
        {
            if (lstArticleType.SelectedIndex != -1)
            {
                lstArticleType.Items.RemoveAt(lstArticleType.SelectedIndex);
            }
        }

        /// <summary>
        /// Moves the selected item up one place by removing it and reinserting it one index
        /// earlier. With A, B, C and C selected, the list becomes A, C, B. Nothing happens with no
        /// selection or when the first item is selected.
        /// </summary>
        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lstArticleType.SelectedIndex != -1)
            {
                if (lstArticleType.SelectedIndex != 0)
                {
                    int index = lstArticleType.SelectedIndex - 1;
                    ListItem item = lstArticleType.Items[lstArticleType.SelectedIndex];
                    lstArticleType.Items.RemoveAt(lstArticleType.SelectedIndex);
                    lstArticleType.Items.Insert(index, item);
                }
            }
        }

        /// <summary>
        /// Mirror of btnMoveUp_Click: with A, B, C and A selected, the list becomes B, A, C. The
        /// last item stays where it is.
        /// </summary>
        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (lstArticleType.SelectedIndex != -1)
            {
                if (lstArticleType.SelectedIndex != (lstArticleType.Items.Count - 1))
                {
                    int index = lstArticleType.SelectedIndex + 1;
                    ListItem item = lstArticleType.Items[lstArticleType.SelectedIndex];
                    lstArticleType.Items.RemoveAt(lstArticleType.SelectedIndex);
                    lstArticleType.Items.Insert(index, item);
                }
            }
        }

        /// <summary>
        /// Passes true so the stored image size is not reapplied to the newly built list for the
        /// new content type.
        /// </summary>
        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayArticleOptions(ddlContentType.SelectedValue);
            LoadImageSizeDropdown(true);
        }

        /// <summary>
        /// Rebuilds the image-size choices for the selected content type from MediaService, each
        /// item showing its extension name with the numeric size as its value. Only the initial
        /// load (contentTypeChanged false) restores the stored selection via
        /// ShowDropdownListSetting. int.Parse relies on every content-type value being numeric, as
        /// LoadContentTypes makes them.
        /// </summary>
        private void LoadImageSizeDropdown(bool contentTypeChanged=false)
        {
            imageSizeDropDown.Items.Clear();

            if (!string.IsNullOrEmpty(ddlContentType.SelectedValue))
            {
                var selectedContentType = (ContentType)int.Parse(ddlContentType.SelectedValue);
                var mediaService = ServiceFactory.CreateService<MediaService>();
                var imageSizeForContentTypes = mediaService.GetImageSizesForContentType(selectedContentType);

                foreach (var thumbImagesSize in imageSizeForContentTypes)
                {
                    imageSizeDropDown.Items.Add(new ListItem(EnumHelper.GetImageSizeExtensionName(thumbImagesSize),
                                                             ((int)thumbImagesSize).ToString(CultureInfo.InvariantCulture)));
                }

                if(!contentTypeChanged)
                {
                    ShowDropdownListSetting(imageSizeDropDown, "ElasticSearchResultImageSizes", imageSizeHidden);
                }
            }
        }
        /// <summary>
        /// Enables the synopsis length box only while the synopsis is displayed.
        /// </summary>
        protected void chkDisplaySyposis_checkedChange(object sender, EventArgs e)
        {
            txtSynopsisLength.Enabled = chkDisplaySyposis.Checked;
        }
        /// <summary>
        /// Enables the read-more text box only while the link is shown.
        /// </summary>
        protected void chkShowReadmoreLink_checkedChange(object sender, EventArgs e)
        {
            txtReadmoreText.Enabled = chkShowReadmoreLink.Checked;
        }

        /// <summary>
        /// Applies the same checks as btnAddArticleType_Click, but to the list of display article
        /// type names.
        /// </summary>
        protected void btnAddDisplayArticleTypeNames_Click(object sender, EventArgs e)
        {
            string articleTypeName = txtDisplayArticleTypeNames.Text.Trim();
            if (!string.IsNullOrEmpty(articleTypeName) && !IsContainListItem(lstDisplayArticleTypeNames, articleTypeName))
            {
                if (IsInArticleTypes(articleTypeName))
                {
                    ArticleType articleType = _articleTypes.First(at => at.ArticleTypeName.Trim() == articleTypeName);

                    lstDisplayArticleTypeNames.Items.Add(new ListItem(articleTypeName, articleType.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            txtDisplayArticleTypeNames.Text = string.Empty;
        }

        protected void chkDisplayItemContentType_click(object sender, EventArgs e)
        {
            ToggleDisplayArticleTypeNames(chkDisplayItemContentType.Checked);
        }

        /// <summary>
        /// Hides the display-name controls, then shows them only when All Content is selected and
        /// isVisible is true. Any other content type keeps them hidden whatever the checkbox says.
        /// </summary>
        private void ToggleDisplayArticleTypeNames(bool isVisible)
        {
            ltlDisplayArticleTypeNames.Visible = false;
            txtDisplayArticleTypeNames.Visible = false;
            btnDisplayArticleTypeNames.Visible = false;
            lstDisplayArticleTypeNames.Visible = false;
            
            var allContentKey = AllContentKey.ToString(CultureInfo.CurrentCulture);

            if (ddlContentType.SelectedValue == allContentKey)
            {
                ltlDisplayArticleTypeNames.Visible = isVisible;
                txtDisplayArticleTypeNames.Visible = isVisible;
                btnDisplayArticleTypeNames.Visible = isVisible;
                lstDisplayArticleTypeNames.Visible = isVisible;
            }
        }

        /// <summary>
        /// Adds the typed section, with identical text and value, unless IsItemAdded reports it as
        /// present. The text is not trimmed, and the box is cleared only after an item is added.
        /// </summary>
        protected void btnAddArticleSections_Click(object sender, EventArgs e)
        {
            if (!IsItemAdded(txtDisplayArticleSections.Text, lstDisplayArticleSections))
            {
                string displayArticleSectionsText = txtDisplayArticleSections.Text;

                lstDisplayArticleSections.Items.Add(new ListItem(displayArticleSectionsText, displayArticleSectionsText));

                txtDisplayArticleSections.Text = string.Empty;
            }
        }

        /// <summary>
        /// Removes the selected entry from the displayed article sections list, and does nothing
        /// when no entry is selected.
        /// </summary>
        protected void btnRemoveSortParameter_Click(object sender, EventArgs e)
        {
            if (lstDisplayArticleSections.SelectedIndex != -1)
            {
                lstDisplayArticleSections.Items.RemoveAt(lstDisplayArticleSections.SelectedIndex);
            }
        }

        /// <summary>
        /// Delegates to ArticleListSettingsHelper. The returned value is stored as
        /// ElasticSearchDisplayArticleSections and read back by SetArticleSectionsList, which
        /// splits it on '|'.
        /// </summary>
        private string GetListBoxValues(ListBox listBox)
        {
            return ArticleListSettingsHelper.GetSettingValue(listBox);
        }

        /// <summary>
        /// Replaces the list contents with one item per pipe-separated entry, using the entry as
        /// both text and value, so "Intro|Body" gives two items.
        /// </summary>
        private void SetArticleSectionsList(string value, ListBox lstDisplayArticleSections)
        {
            lstDisplayArticleSections.Items.Clear();
            string[] arySectionType = value.Split('|');


            foreach (string sectionType in arySectionType)
            {
                lstDisplayArticleSections.Items.Add(new ListItem(sectionType, sectionType));
            }
        }
        protected void chkShowReviewRating_click(object sender, EventArgs e)
        {
            ToggleRatingPropertyName(chkShowReviewRatings.Checked);
        }
        /// <summary>
        /// Shows or hides the rating property name row. DisplayArticleOptions and the review
        /// ratings checkbox handler both call it.
        /// </summary>
        private void ToggleRatingPropertyName(bool isVisible)
        {
            trRatingName.Visible = isVisible;

        }
    }
}
