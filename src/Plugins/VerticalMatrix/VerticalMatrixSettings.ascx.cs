/*
 * Settings dialog for the vertical matrix module: page size, many checkbox flags, message texts
 * and a list of article types that filter related content. On a first request it binds the site's
 * article types to a dropdown and then copies each stored setting into its control, keeping the
 * setting Id in a paired hidden field. The add and remove buttons edit a list box of chosen
 * article types, and OnSave joins that list into a comma-separated string. OnSave first checks the
 * search-category paragraph with ValidateRubyScript. Only if the check passes are the values added
 * and base.OnSave called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Helpers;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class VerticalMatrixSettings : DialogSettingBase
    {
        #region Override Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Runs only on the first request. On postbacks the controls are not refilled from
            // stored settings, so article types added or removed with the buttons are not
            // overwritten.
            if (IsPostBack == false)
            {
                // Must come before PopulateModuleSettings, because PopulateFilterArticleTypes
                // looks stored Ids up among the dropdown's items. With an empty dropdown, every
                // stored article type would be dropped.
                PopulateArticleTypes();

                // When Settings is null, the controls keep their defaults, but the dropdown is
                // still bound.
                if (Settings != null)
                {
                    this.PopulateModuleSettings();
                }
            }
        }

        
        /// <summary>
        /// Populates the module settings.
        /// </summary>
        private void PopulateModuleSettings()
        {
            // One else-if chain matches each setting by exact, case-sensitive name; names not
            // listed are ignored, and for a repeated name the last entry wins. Text settings copy
            // the value into a box and the Id into a hidden field. Checkbox settings go through
            // SetCheckBoxState with their checkbox, hidden field and the whole setting.
            foreach (ModuleInstanceSetting item in Settings)
            {

                if (item.Name == "PageSize")
                {
                    txtPageSize.Text = item.Value;
                    hdnPageSize.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "MatrixEnableVendorFiltering")
                {
                    SetCheckBoxState(chkEnableVendorFiltering, hdnEnableVendorFiltering, item);
                }       
                else if (item.Name == "VerticalMatrixDisplayCatalogNumber")
                {
                    SetCheckBoxState(chkDisplayCatalogNumber, hdnDisplayCatalogNumber, item);
                }
                else if (item.Name == "MatrixEnableSpecificationLink")
                {
                    SetCheckBoxState(chkEnableSpecLink, hdnEnableSpecEnable, item);
                }
                else if (item.Name == "MatrixOtherVendorSectionMessage")
                {
                    txtOtherVendorMessage.Text = item.Value;
                    hdnOtherVendorMessage.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "VerticalMatrixFilterRelatedContentByArticleTypes")
                {
                    // Only the Id is kept in a hidden field; the value itself is expanded into
                    // list box items.
                    hdnArticleType.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                    PopulateFilterArticleTypes(item);
                }
                else if (item.Name == "MatrixDisplayAllProductsAction")
                {
                    SetCheckBoxState(chkDisplayAllProductsAction, hdnDisplayAllProductsAction, item);
                }
                else if (item.Name == "MatrixEnableFullTextSearch")
                {
                    SetCheckBoxState(chkEnabledFullTextSearch, hdnEnabledFullTextSearch, item);
                }
                else if (item.Name == "MatrixEnableElasticSearch")
                {
                    SetCheckBoxState(chkEnabledElasticSearch, hdnEnabledElasticSearch, item);
                }
                else if (item.Name == "MatrixEnableSqlElasticSearch")
                {
                    SetCheckBoxState(chkEnabledSqlElasticSearch, hdnEnabledSqlElasticSearch, item);
                }
                else if (item.Name == "MatrixDisableLocalizationFilter")
                {
                    SetCheckBoxState(chkDisableLocalizationFilter, hdnDisableLocalizationFilter, item);
                }
                else if (item.Name == "MatrixSearchCategoryDefaultMessage")
                {
                    txtSearchCategoryDefaultMessage.Text = item.Value;
                    hdnSearchCategoryDefaultMessage.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "MatrixSearchCategoryNoResultsMessage")
                {
                    txtSearchCategoryNoResultsMessage.Text = item.Value;
                    hdnSearchCategoryNoResultsMessage.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "MatrixDisableColumnBasedMatrixSort")
                {
                    SetCheckBoxState(chkDisabledSortingColumnBasedMatrix, hdnDisabledSortingColumnBasedMatrix, item);
                }
                else if (item.Name == "MatrixDisplayCategoryImage")
                {
                    SetCheckBoxState(chkDisplayCategoryImage, hdnDisplayCategoryImage, item);
                }
                else if (item.Name == "MatrixShowMoreVersionsText")
                {
                    txtShowMoreVersions.Text = item.Value;
                    hdnShowMoreVersions.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "VerticalMatrixDisplayRatings")
                {
                    SetCheckBoxState(chkDisplayRatings, hdnDisplayRatings, item);
                }
                else if (item.Name == "VerticalMatrixEnableSortByName")
                {
                    SetCheckBoxState(chkSortByName, hdnSortByName, item);
                }
                else if (item.Name == "VerticalMatrixEnableSortByVendor")
                {
                    SetCheckBoxState(chkSortByVendor, hdnSortByVendor, item);
                }
                else if (item.Name == "VerticalMatrixEnableSortByPrice")
                {
                    SetCheckBoxState(chkSortByPrice, hdnSortByPrice, item);
                }
                else if (item.Name == "SearchCategoryParagraph")
                {
                    txtSearchCategoryParagraph.Text = item.Value;
                    hdnSearchCategoryParagraph.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "VerticalMatrixProductTitleDisplayLength")
                {
                    productTitleDisplayLengthTextBox.Text = item.Value;
                    productTitleDisplayLengthHidden.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "VerticalMatrixDisableScriptingContribution")
                {
                    SetCheckBoxState(disableScriptingContribution, hiddenDisableScriptingContribution, item);
                }
                else if (item.Name == "VerticalMatrixMaxProductsDisableScriptingContribution")
                {
                    maxProductsToDisableScriptingContribution.Text = item.Value;
                    hiddenMaxProductsToDisableScriptingContribution.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "CustomBeTheFirstToWriteAReviewText")
                {
                    customBeTheFirstToWriteAReviewText.Text = item.Value;
                    customBeTheFirstToWriteAReviewHdn.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "CustomWriteAReviewText")
                {
                    customWriteAReviewText.Text = item.Value;
                    customWriteAReviewHdn.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                }
                else if (item.Name == "ProductRowLevelClickThroughTrackingEnabled")
                {
                    SetCheckBoxState(productRowLevelClickThroughEnabledCheckBox, productRowLevelClickThroughEnabledHidden, item);
                }
                else if (item.Name == "VerticalMatrixLoadNewMatrixMarkup")
                {
                    SetCheckBoxState(loadNewMatrixMarkupCheckBox, loadNewMatrixMarkupHidden, item);
                }
            }

        }

        /// <summary>
        /// Populates the article types.
        /// </summary>
        private void PopulateArticleTypes()
        {
            // Binds every article type of the current admin site, with ArticleTypeName as text and
            // Id as value, which is the form the filter setting stores.
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();

            ArticleTypeCollection articleTypes = articleService.GetArticleTypes(AdminContext.Current.Site.Id);

            ddlArticleType.DataTextField = "ArticleTypeName";
            ddlArticleType.DataValueField = "Id";
            ddlArticleType.DataSource = articleTypes;
            ddlArticleType.DataBind();
        }

        /// <summary>
        /// Populates the filter article types.
        /// </summary>
        /// <param name="setting">The setting.</param>
        private void PopulateFilterArticleTypes(ModuleInstanceSetting setting)
        {
            // A null or empty value adds nothing. Otherwise each comma-separated Id is looked up
            // in the dropdown. For example, "3,7,12" on a site with no type 7 gives list items 3
            // and 12, and 7 is dropped without notice. Pieces are not trimmed, so "3, 7" would
            // miss 7 because of the space. A repeated Id is added each time it appears.
            if (!string.IsNullOrEmpty(setting.Value))
            {
                var items = setting.Value.Split(',');

                foreach (var item in items)
                {
                    var filterArticleType = ddlArticleType.Items.FindByValue(item);

                    if (filterArticleType != null)
                    {
                        // A new ListItem is made instead of adding the dropdown's own item, so the
                        // two lists do not share one object and its Selected state.
                        ListItem articleTypeItem = new ListItem(filterArticleType.Text, filterArticleType.Value);

                        lstArticleType.Items.Add(articleTypeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return "Vertical Matrix";
            }
        }

        /// <summary>
        /// Called when [save].
        /// </summary>
        public override void OnSave()
        {
            // The paragraph is checked as typed, untrimmed. If the check fails, nothing is added
            // and base.OnSave is not called, so none of the dialog's edits go further; the user
            // instead gets an error message, and focus moves to the paragraph box.
            if (VerticalPlatform.Core.Helpers.StringHelper.ValidateRubyScript(txtSearchCategoryParagraph.Text))
            {
                // Page size is added only when non-blank. Every other text setting below is added
                // even when it is empty.
                if (!string.IsNullOrEmpty(txtPageSize.Text.Trim()))
                {
                    AddModuleSettingToCollection(hdnPageSize.Value, "PageSize", txtPageSize.Text.Trim());
                }

                AddCheckBoxSetting("MatrixEnableVendorFiltering", chkEnableVendorFiltering, hdnEnableVendorFiltering);
                AddCheckBoxSetting("MatrixEnableSpecificationLink", chkEnableSpecLink, hdnEnableSpecEnable);
                AddCheckBoxSetting("VerticalMatrixDisplayCatalogNumber", chkDisplayCatalogNumber, hdnDisplayCatalogNumber);
                AddCheckBoxSetting("MatrixEnableFullTextSearch", chkEnabledFullTextSearch, hdnEnabledFullTextSearch);
                AddCheckBoxSetting("MatrixEnableElasticSearch", chkEnabledElasticSearch, hdnEnabledElasticSearch);
                AddCheckBoxSetting("MatrixEnableSqlElasticSearch", chkEnabledSqlElasticSearch, hdnEnabledSqlElasticSearch);
                AddCheckBoxSetting("MatrixDisableLocalizationFilter", chkDisableLocalizationFilter, hdnDisableLocalizationFilter);

                // This message is trimmed but not passed through FixHtmlTagErrors. The
                // search-category messages, the show-more text and the review texts are passed
                // through FixHtmlTagErrors untrimmed.
                AddModuleSettingToCollection(hdnOtherVendorMessage.Value, "MatrixOtherVendorSectionMessage", txtOtherVendorMessage.Text.Trim());
                AddModuleSettingToCollection(hdnSearchCategoryDefaultMessage.Value, "MatrixSearchCategoryDefaultMessage", VerticalPlatform.Core.Helpers.StringHelper.FixHtmlTagErrors(txtSearchCategoryDefaultMessage.Text));
                AddModuleSettingToCollection(hdnSearchCategoryNoResultsMessage.Value, "MatrixSearchCategoryNoResultsMessage", VerticalPlatform.Core.Helpers.StringHelper.FixHtmlTagErrors(txtSearchCategoryNoResultsMessage.Text));

                AddCheckBoxSetting("MatrixDisableColumnBasedMatrixSort", chkDisabledSortingColumnBasedMatrix, hdnDisabledSortingColumnBasedMatrix);

                // Builds the form that PopulateFilterArticleTypes reads back. Items 3 and 12 give
                // "3,12,", and removing the trailing comma leaves "3,12". An empty list gives an
                // empty string, which reads back as no filter types.
                StringBuilder articleTypes = new StringBuilder();

                foreach (ListItem item in lstArticleType.Items)
                {
                    articleTypes.Append(item.Value);
                    articleTypes.Append(",");
                }

                if (articleTypes.Length > 0)
                {
                    articleTypes.Remove(articleTypes.Length - 1, 1);
                }

                // hdnArticleType carries the Id set on the first load, if a stored filter setting
                // existed then.
                AddModuleSettingToCollection(hdnArticleType.Value, "VerticalMatrixFilterRelatedContentByArticleTypes", articleTypes.ToString());

                AddCheckBoxSetting("MatrixDisplayAllProductsAction", chkDisplayAllProductsAction, hdnDisplayAllProductsAction);
                AddCheckBoxSetting("MatrixDisplayCategoryImage", chkDisplayCategoryImage, hdnDisplayCategoryImage);
                AddModuleSettingToCollection(hdnShowMoreVersions.Value, "MatrixShowMoreVersionsText", VerticalPlatform.Core.Helpers.StringHelper.FixHtmlTagErrors(txtShowMoreVersions.Text));
                AddCheckBoxSetting("VerticalMatrixDisplayRatings", chkDisplayRatings, hdnDisplayRatings);
                AddCheckBoxSetting("VerticalMatrixLoadNewMatrixMarkup", loadNewMatrixMarkupCheckBox, loadNewMatrixMarkupHidden);
                AddCheckBoxSetting("VerticalMatrixEnableSortByName", chkSortByName, hdnSortByName);
                AddCheckBoxSetting("VerticalMatrixEnableSortByVendor", chkSortByVendor, hdnSortByVendor);
                AddCheckBoxSetting("VerticalMatrixEnableSortByPrice", chkSortByPrice, hdnSortByPrice);
                AddCheckBoxSetting("ProductRowLevelClickThroughTrackingEnabled", productRowLevelClickThroughEnabledCheckBox, productRowLevelClickThroughEnabledHidden);
                // The paragraph, the title display length and the maximum product count are passed
                // exactly as typed, without trimming.
                AddModuleSettingToCollection(hdnSearchCategoryParagraph.Value, "SearchCategoryParagraph", txtSearchCategoryParagraph.Text);
                AddModuleSettingToCollection(productTitleDisplayLengthHidden.Value, "VerticalMatrixProductTitleDisplayLength", productTitleDisplayLengthTextBox.Text);
                AddCheckBoxSetting("VerticalMatrixDisableScriptingContribution", disableScriptingContribution, hiddenDisableScriptingContribution);
                AddModuleSettingToCollection(hiddenMaxProductsToDisableScriptingContribution.Value, "VerticalMatrixMaxProductsDisableScriptingContribution", maxProductsToDisableScriptingContribution.Text);
                AddModuleSettingToCollection(customBeTheFirstToWriteAReviewHdn.Value, "CustomBeTheFirstToWriteAReviewText", VerticalPlatform.Core.Helpers.StringHelper.FixHtmlTagErrors(customBeTheFirstToWriteAReviewText.Text));
                AddModuleSettingToCollection(customWriteAReviewHdn.Value, "CustomWriteAReviewText", VerticalPlatform.Core.Helpers.StringHelper.FixHtmlTagErrors(customWriteAReviewText.Text));
                base.OnSave();
            }
            else
            {
                NotifyHelper.SetMessage("Search category paragraph save failed due to invalid syntax.","error");
                txtSearchCategoryParagraph.Focus();
            }

        }
        #endregion
        #region Events

        /// <summary>
        /// Handles the Click event of the btnRemoveArticleType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnRemoveArticleType_Click(object sender, EventArgs e)
        {
            // Acts only when an item is selected, and removes just that one item.
            if (!string.IsNullOrEmpty(lstArticleType.SelectedValue))
            {
                lstArticleType.Items.Remove(lstArticleType.SelectedItem);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAddArticleType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnAddArticleType_Click(object sender, EventArgs e)
        {
            // Ignores an empty selection and any type already in the list, comparing by value, so
            // the buttons never add a duplicate Id.
            if (!string.IsNullOrEmpty(ddlArticleType.SelectedValue))
            {
                if (lstArticleType.Items.FindByValue(ddlArticleType.SelectedValue) == null)
                {
                    lstArticleType.Items.Add(new ListItem(ddlArticleType.SelectedItem.Text, ddlArticleType.SelectedValue));
                }
            }
        }
        #endregion
    }
}
