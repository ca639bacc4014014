/*
 * Backs an admin dialog that edits the settings of one article-list module instance. OnInit loads
 * the site's article types and fills the fixed lists. It then walks the stored
 * ModuleInstanceSetting records by name, putting each value into its control and each setting Id
 * into a paired hidden field. Postback handlers edit the list boxes, and several of them rebuild
 * the dropdowns that depend on which article types are selected. OnSave validates the form and
 * then hands every control value back with its hidden Id to AddModuleSettingToCollection before
 * calling base.OnSave. Some values are packed strings: '|' separates filter sections and ','
 * separates ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Articles;
using EvlaRix.Controls;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web;
using System.Linq;
using EvlaRix.VpFileServiceReference;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ArticleListSettings : DialogSettingBase
    {
        /// <summary>
        /// Services are created once per page instance and shared by the load code and the click
        /// handlers.
        /// </summary>
        ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        /// <summary>
        /// Starts empty and is replaced in OnInit with the current site's article types.
        /// SetFilterElements, the article-type buttons and OnPreRender all read it to map between
        /// type ids and type names.
        /// </summary>
        ArticleTypeCollection _articleTypes = new ArticleTypeCollection();
        /// <summary>
        /// Used only to fetch the site's article CSS class names in DisplayCssClasses.
        /// </summary>
        VpFileService _fileService = new VpFileService();
        /// <summary>
        /// Holds the group-by value to reselect after LoadArticleListGroupingParameters rebuilds
        /// ddlGroupBy. It stays "-1" unless a non-empty ArticleListGroupByItem setting is read.
        /// </summary>
        string _groupByIdValue = "-1";
        /// <summary>
        /// The default-sort value that shows the relevancy distance input and hides the sort-order
        /// dropdown. OnInit, ddlDefaultSort_SelectedIndexChanged and the
        /// RelatedCategoryRelevancyDistance case all compare against it.
        /// </summary>
        string _categoryRelevancySort = "7";
        /// <summary>
        /// Holds the default sort to select after ddlDefaultSort is rebuilt. OnInit overwrites it
        /// first with the helper's default and then with the stored setting, if there is one.
        /// </summary>
        string _sortByIdValue = "-1";

        /// <summary>
        /// "-1" matches the "None" item that LoadArticleListFilterParameters always inserts at the
        /// top of ddlCustomFilterParameters.
        /// </summary>
        string _customFilterByParameterId = "-1";

        /// <summary>
        /// Runs on every request, postbacks included, because nothing here checks IsPostBack. All
        /// loading happens here, so that the handlers later in the life cycle work on controls that
        /// are already populated.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Must run before the settings loop, because SetFilterElements matches stored type ids
            // against this collection.
            this._articleTypes = this._articleService.GetArticleTypes(AdminContext.Current.Site.Id);

            // The fixed lists are filled before the loop because the loop assigns SelectedValue on
            // several of them. An ASP.NET list throws ArgumentOutOfRangeException when the value
            // is not one of its items.
            DisplayCssClasses();
            SetFilterTypes(this.filterTypes, string.Empty);
            SetFilterTypes(this.customFilterType, string.Empty);
            PopulateModules();
            PopulateDependencyTypes();

            // Gives a default sort even when no ArticleListDefaultSortByItem setting exists,
            // because both arguments are null here.
            this._sortByIdValue = ArticleListSettingsHelper.GetSortByParameter(null, null);
            // Both sort orders default to Descending. They change only when the matching group-by
            // or default-sort setting has a non-empty value.
            var defaultSortOrder = SortOrder.Descending;
            SortOrder GroupSortOrder = SortOrder.Descending;
            // With no Settings, the loop and the rebuild steps below are skipped. ddlGroupBy,
            // ddlDefaultSort and the filter dropdowns then keep only their markup items.
            if (this.Settings != null)
            {
                // Each setting is matched by exact Name, and unknown names are ignored. A repeated
                // name overwrites the plain text and checkbox controls. Cases that append to list
                // boxes (manual articles, filter elements) would add their items a second time.
                foreach (ModuleInstanceSetting settings in this.Settings)
                {
                    switch (settings.Name)
                    {
                        case "ArticleListPageSize":
                            // Every case follows the same pattern: the value goes to the control
                            // and the setting Id goes to the hidden field. OnSave later passes
                            // that Id back with the new value.
                            this.txtNumberOfArticlesPerPage.Text = settings.Value;
                            this.hdnNoOfArticlesPerPage.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ArticleListMaxArticles":
                            this.txtMaxArticles.Text = settings.Value;
                            this.hdnMaxArticles.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ArticleListMaxArticlesToRandomized":
                            this.txtTotalNoOfSlots.Text = settings.Value;
                            this.hdnTotalNoOfSlots.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ArticleListShowReadMoreLink":
                            // Checkbox settings go through SetCheckBoxState from the base class,
                            // which receives both the checkbox and its hidden field.
                            this.SetCheckBoxState(this.chkShowReadMoreLink, this.hdnShowReadMoreLink, settings);
                            break;
                        case "ArticleSynopsisLength":
                            this.txtSynopsisLength.Text = settings.Value;
                            this.hdnSynopsisLength.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ArticleListArticleTitleTruncateLength":
                            this.txtTitleDisplayLength.Text = settings.Value;
                            this.hdnTitleDisplayLength.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "SynopsisReadMoreLinkText":
                            this.txtSynopsisReadMoreLinkText.Text = settings.Value;
                            this.hdnSynopsisReadMoreLinkText.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ThumbnailDisplaySize":
                            this.hdnThumbSize.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // The stored value must match an item of ddlThumbSize exactly, or
                            // setting SelectedValue throws.
                            this.ddlThumbSize.SelectedValue = settings.Value;
                            break;
                        case "ArticleListCustomThumbnailSize":
                            this.txtCustomThumbSize.Text = settings.Value;
                            this.hdnCustomThumbSize.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ArticleFilteringElements":
                            this.hdnFilterElements.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // The value is the '|' separated string that GetFilterSettings writes.
                            // It also fills lstArticleType, which the rebuild steps after the loop
                            // depend on.
                            this.SetFilterElements(settings.Value);
                            break;
                        case "ArticleListDisplaySubHomePrefix":
                            this.SetCheckBoxState(this.chkSubhomeTitle, this.hdnSubhomeTitle, settings);
                            break;
                        case "ArticleListDefaultTitlePrefix":
                            this.txtDefaultTitlePrefix.Text = settings.Value;
                            this.hdnDefaultTitlePrefix.Value = settings.Id.ToString(CultureInfo.InvariantCulture);                           
                            break;
                        case "ArticleListSubHomeFiltering":
                            this.SetCheckBoxState(this.chkSubHomeFiltering, this.hdnSubHomeFiltering, settings);
                            break;
                        case "DisplayShortTitle":
                            this.SetCheckBoxState(this.chkShortTitle, this.hdnShortTitle, settings);
                            break;
                        case "RSSFeedArticleList":
                            this.hdnRSSArticleUrl.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.txtExternalRssUrl.Text = settings.Value;
                            break;
                        case "ArticleListPaging":
                            this.SetCheckBoxState(this.chkEnablePaging, this.hdnEnablePaging, settings);
                            break;
                        case "ArticleListEnableElasticsearch":
                            this.SetCheckBoxState(this.chkEnableElasticsearchManager, this.hdnEnableElasticsearchManager, settings);
                            break;
                        case "ArticleListPagingOnTop":
                            this.SetCheckBoxState(this.chkEnablePagingOnTop, this.hdnEnablePagingOnTop, settings);
                            break;
                        case "EnableArticleListOnDemandSorting":
                            this.SetCheckBoxState(this.chkEnableOnDemandSorting, this.hdnEnableOnDemandSorting, settings);
                            break;
                        case "ArticleListSortingParameters":
                            // The Id is written to hdnSortParameters inside
                            // DisplaySortingParameterSettings, so this case sets no hidden field
                            // itself.
                            this.DisplaySortingParameterSettings(settings);
                            break;
                        case "ArticleListGroupByItem":
                            this.hdnGroupById.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // An empty value keeps both the "-1" group-by and the Descending group
                            // order.
                            if (!string.IsNullOrEmpty(settings.Value))
                            {
                                // The stored group-by value carries both the parameter and its
                                // order. The helper splits it, falling back to Descending for the
                                // order.
                                this._groupByIdValue = ArticleListSettingsHelper.GetGroupByParameter(settings.Value);
                                GroupSortOrder = ArticleListSettingsHelper.GetGroupByFieldSortOrder(settings.Value, SortOrder.Descending);
                            }
                            break;
                        case "DisplayArticleGroupHeading":
                            this.hdnDisplayGroupHeading.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkGroupHeading, this.hdnDisplayGroupHeading, settings);
                            break;
                        case "ArticleListDefaultSortByItem":
                            this.hdnDefaultSort.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            if (!string.IsNullOrEmpty(settings.Value))
                            {
                                // As with grouping, the stored default sort carries a parameter
                                // and an order, and the helper parses each part.
                                this._sortByIdValue = ArticleListSettingsHelper.GetSortByParameter(settings.Value, null);
                                defaultSortOrder = ArticleListSettingsHelper.GetSortOrder(settings.Value, SortOrder.Descending);
                            }
                            break;
                        case "RelatedCategoryRelevancyDistance":
                            this.hdnRelevancyDistance.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // The distance text is filled only if the default sort read so far is
                            // the relevancy sort. If this setting comes before
                            // ArticleListDefaultSortByItem in the collection, the comparison uses
                            // the default that the helper returned at the start of OnInit.
                            if (!string.IsNullOrEmpty(settings.Value) && this._sortByIdValue == this._categoryRelevancySort)
                            {
                                this.txtRelevancyDistance.Text = settings.Value;
                            }
                            break;
                        case "ArticleListAutoFilter":
                            this.hdnAutoFilter.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // The comma list of auto-filter numbers ticks the matching checkboxes.
                            this.SetAutoFilter(settings.Value);
                            break;
                        case "ArticleListManualListing":
                            this.hdnManualListing.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // The comma list of article ids is resolved into titles in lstArticle.
                            // Its order is the order GetManualArticleList will save.
                            this.SetManualArticleList(settings.Value);
                            break;
                        case "ArticleListDisplayFilter":
                            this.SetCheckBoxState(this.chkDisplayFilter, this.hdnDisplayFilter, settings);
                            break;
                        case "ArticleListDynamicFilterByVendor":
                            this.SetCheckBoxState(this.dynamicFilterVendorCheck, this.dynamicFilterVendorHiddenField, settings);
                            break;
                        case "ArticleListDynamicFilterByCategory":
                            this.SetCheckBoxState(this.dynamicFilterCategoryCheck, this.dynamicFilterCategoryHiddenField, settings);
                            break;
                        case "ArticleListDisplaySettings":
                            // Clears lstArticleListDisplaySetting and refills it from the stored
                            // value; the method records the Id itself.
                            this.DisplayArticleListDisplaySettings(settings);
                            break;
                        case "ArticleListCssClass":
                            this.hdnCssClasses.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.txtCssClass.Text = settings.Value;
                            break;
                        case "ArticleListVideoList":
                            this.hdnVideoList.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkVideoList, this.hdnVideoList, settings);
                            // Only the exact text "True" reveals the video sub-options.
                            // chkVideoList_CheckedChanged toggles the same three panels later.
                            if (settings != null && settings.Value == "True")
                            {
                                dvShowVideoThumb.Visible = true;
                                dvVideoPlayerId.Visible = true;
                                playFirstVideo.Visible = true;
                            }
                            break;
                        case "ArticleListShowVideoThumbnail":
                            this.hdnShowVideoThumbnail.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkShowVideoThumbnail, this.hdnShowVideoThumbnail, settings);
                            break;
                        case "ArticleListBrightcoveVideoPlayerId":
                            this.txtVideoPlayerId.Text = settings.Value;
                            this.hdnVideoPlayerId.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ArticleListHideWhenEmpty":
                            this.hdnHideWhenEmpty.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkHideWhenEmpty, this.hdnHideWhenEmpty, settings);
                            break;
                        case "ArticleListOpenInNewWindow":
                            this.hdnOpenInNewWindow.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.openInNewWindowCheckBox, this.hdnOpenInNewWindow, settings);
                            break;
                        case "LoadDefaultArticlesWhenEmpty":
                            this.loadDefaultArticlesWhenEmptyHidden.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.loadDefaultArticlesWhenEmptyCheckBox, this.loadDefaultArticlesWhenEmptyHidden, settings);
                            break;
                        case "ArticleListIsAuthorsList":
                            this.hdnAuthorsList.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkAuthorsList, this.hdnAuthorsList, settings);
                            break;
                        case "ArticleListCustomFilterParameters":
                            this.hdnFilterParameters.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // Refills lstFilterParameters from the stored value. The Id is stored
                            // here because DisplayCustomFilterParameters does not record it.
                            this.DisplayCustomFilterParameters(settings);
                            break;
                        case "ArticleListCustomFilterByParameterValue":
                            this.hdnFilterByCustomParameter.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // Returns only the parameter id and fills txtCustomParameterValue as a
                            // side effect. The id is applied to ddlCustomFilterParameters after
                            // that list is rebuilt below.
                            this._customFilterByParameterId = this.DisplayCustomFilterByParameters(settings);
                            break;
                        case "EnableRandomizedArticlesForProducts":
                            this.hdnRandomization.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkRandomization, this.hdnRandomization, settings);
                            break;
                        case "DisplaySubhomeParentArticles":
                            this.SetCheckBoxState(this.chkSubHomeDisplay, this.hdnSubHomeDisplay, settings);
                            break;
                        case "ArticleListViewMoreLink":
                            this.hdnViewMoreLink.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.txtViewMoreLink.Text = settings.Value;
                            break;
                        case "ArticleListViewMoreLinkText":
                            this.hdnViewMoreText.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.txtViewMoreText.Text = settings.Value;
                            break;
                        case "ArticleListFilterByTags":
                            this.hdnFilterByTags.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkFilterByTags, this.hdnFilterByTags, settings);
                            break;
                        case "ArticleListFilteringTags":
                            this.hdnFilteringTags.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.txtFilteringTags.Text = settings.Value;
                            break;
                        case "ArticleListUnpublishedList":
                            this.hdnUnpublishedList.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkUnpublishedList, this.hdnUnpublishedList, settings);
                            // As with the video list, only "True" shows the publish-date panel,
                            // which chkUnpublishedList_CheckedChanged also toggles.
                            if (settings != null && settings.Value == "True")
                            {
                                dvDatePublished.Visible = true;
                            }
                            break;
                        case "ArticleListDatePublished":
                            this.txtDatePublished.Text = settings.Value;
                            this.hdnDatePublished.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "ArticleListFilterBySite":
                            this.hdnFilterBySite.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.filterBySite, this.hdnFilterBySite, settings);
                            break;
                        case "ArticleAutomaticFilterType":
                            this.hdnFilterTypes.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetFilterTypes(this.filterTypes, settings.Value);
                            break;
                        case "NoOfWebAnalyticEnabledArticles":
                            this.noOfwebAnalyticEnabledArticlesHidden.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.noOfwebAnalyticEnabledArticlesTextBox.Text = settings.Value;
                            break;
                        case "ArticleListRecentArticles":
                            this.recentArticlesHidden.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.recentArticlesCheck, this.recentArticlesHidden, settings);
                            break;
                        case "ArticleListRecentArticlesFrom":
                            this.recentArticlesFromHidden.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.recentArticlesFromInput.Text = settings.Value;
                            break;
                        case "AutoplayFirstVideo":
                            bool value;
                            // The Id and the checkbox are taken only when the value parses as a
                            // Boolean. Otherwise playAutoHidden keeps whatever value it already
                            // had.
                            if (Boolean.TryParse(settings.Value, out value))
                            {
                                this.playAutoHidden.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                                this.playAutoCheck.Checked = value;
                            }
                            break;
                        case "CustomFilterFilterType":
                            this.customFilterTypeHdn.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetFilterTypes(this.customFilterType, settings.Value);
                            break;
                        case "ProviderModule":
                            this.hdnPageModuleList.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // The stored module instance id must be one of the items
                            // PopulateModules added, with "" meaning none.
                            this.pageModuleList.SelectedValue = settings.Value;
                            break;
                        case "ProviderCondition":
                            this.hdnProviderConditionType.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            // The stored value is the enum's integer. It is cast and turned into
                            // the member name because PopulateDependencyTypes binds enum values,
                            // whose items carry the names. A non-numeric value makes
                            // Convert.ToInt32 throw FormatException.
                            this.providerConditionType.SelectedValue = ((ModuleDependencyType)Convert.ToInt32(settings.Value)).ToString();
                            break;
                        case "ViewMoreFilterParameters":
                            this.hdnViewMoreFilterParameters.Value = settings.Id.ToString(CultureInfo.InvariantCulture);
                            this.SetCheckBoxState(this.chkCategoryVMFilter, this.hdnViewMoreFilterParameters, settings);
                            break;
                    }
                }

                // These rebuilds run after the loop because they read lstArticleType, which the
                // ArticleFilteringElements case filled.
                this.LoadArticleListDisplaySettings();
                this.LoadArticleListSortingParameters();
                this.LoadArticleListGroupingParameters();
                this.LoadArticleListFilterParameters();

                // The values remembered during the loop are applied to the rebuilt lists.
                this.ddlGroupBy.SelectedValue = this._groupByIdValue;
                this.ddlDefaultSort.SelectedValue = this._sortByIdValue;

                this.ddlCustomFilterParameters.SelectedValue = this._customFilterByParameterId;

                // The order dropdowns hold SortOrder as its integer text, so the enum is converted
                // to int and then to an invariant string.
                this.ddlDefaultSortOrder.SelectedValue = Convert.ToInt32(defaultSortOrder, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                ddlGroupByOrder.SelectedValue = Convert.ToInt32(GroupSortOrder, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

                // Runs after the lists are filled. When randomization is on, it clears the sorting
                // and filter parameter lists the loop just loaded, so OnSave would store them
                // empty.
                SetRandomizationProperties(this.chkRandomization.Checked);

                // The same visibility switch as ddlDefaultSort_SelectedIndexChanged, applied to
                // the stored value on load.
                if (this._sortByIdValue == this._categoryRelevancySort)
                {
                    this.liRelevancyDistance.Visible = true;
                    this.ddlDefaultSortOrder.Visible = false;
                }
                else
                {
                    this.liRelevancyDistance.Visible = false;
                    this.ddlDefaultSortOrder.Visible = true;
                }
            }
        }

        /// <summary>
        /// Locks the controls that randomization does not allow. Enabling clears the sort and
        /// filter lists and unchecks the related boxes. Disabling only re-enables the controls and
        /// restores none of the cleared values. The total-slots row is visible only while
        /// randomization is on.
        /// </summary>
        private void SetRandomizationProperties(bool randomizationEnabled)
        {
            if (randomizationEnabled)
            {
                this.lstSortingParameters.Items.Clear();
                this.lstFilterParameters.Items.Clear();
                this.chkEnableOnDemandSorting.Checked = false;
                this.chkDisplayFilter.Checked = false;
                this.dynamicFilterCategoryCheck.Checked = false;
                this.dynamicFilterVendorCheck.Checked = false;
            }

            this.btnAddFilterParameters.Enabled = !randomizationEnabled;
            this.lstFilterParameters.Enabled = !randomizationEnabled;
            this.btnRemoveFilterParameters.Enabled = !randomizationEnabled;
            this.chkDisplayFilter.Enabled = !randomizationEnabled;
            this.dynamicFilterCategoryCheck.Enabled = !randomizationEnabled;
            this.dynamicFilterVendorCheck.Enabled = !randomizationEnabled;
            this.chkEnableOnDemandSorting.Enabled = !randomizationEnabled;
            this.btnAddSortingParameter.Enabled = !randomizationEnabled;
            this.btnRemoveSortParameter.Enabled = !randomizationEnabled;
            this.lstSortingParameters.Enabled = !randomizationEnabled;
            this.liTotalNoOfSlots.Visible = randomizationEnabled;
            this.chkGroupHeading.Enabled = !randomizationEnabled;
            this.txtNumberOfArticlesPerPage.Enabled = !randomizationEnabled;
            this.chkEnablePaging.Enabled = !randomizationEnabled;
            this.ddlGroupBy.Enabled = !randomizationEnabled;
            this.ddlGroupByOrder.Enabled = !randomizationEnabled;
            this.filterBySite.Enabled = !randomizationEnabled;
        }

        /// <summary>
        /// Rebuilds ddlCssClasses with a "-1" placeholder followed by the site's classes. Item
        /// values are 1-based positions, not names; for example, the third class gets value "3".
        /// ddlCssClasses_SelectedIndexChanged therefore copies the item Text, not the Value.
        /// </summary>
        private void DisplayCssClasses()
        {            
            this.ddlCssClasses.Items.Clear();
            this.ddlCssClasses.Items.Add(new ListItem("-Select Css Class-", "-1"));
            string[] classes = this._fileService.GetArticleCssClasses(AdminContext.Current.Site.Code);
            int i = 0;
            foreach (string classStyle in classes)
            {
                i++;
                ListItem styleItem = new ListItem(classStyle, i.ToString(CultureInfo.InvariantCulture));
                this.ddlCssClasses.Items.Add(styleItem);
            }
        }

        /// <summary>
        /// Parses a comma list such as "12,,15". Empty entries are skipped, and ids with no
        /// matching article are dropped without a message. A non-numeric entry makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        private void SetManualArticleList(string articleIdList)
        {
            string[] idList = articleIdList.Split(new char[] { ',' });
            for (int i = 0; i < idList.Length; i++)
            {
                if (!string.IsNullOrEmpty(idList[i]))
                {
                    int id = Convert.ToInt32(idList[i], CultureInfo.InvariantCulture);
                    Article article = this._articleService.GetArticle(id);
                    if (article != null)
                    {
                        this.lstArticle.Items.Add(new ListItem(article.Title, article.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
        }

        /// <summary>
        /// Ticks one checkbox for each recognised ArticleAutoFilter number in the comma list.
        /// Unknown numbers are ignored, and boxes are only ever checked here, never cleared.
        /// </summary>
        private void SetAutoFilter(string value)
        {
            string[] list = value.Split(new char[] { ',' });
            for (int i = 0; i < list.Length; i++)
            {
                if (!string.IsNullOrEmpty(list[i]))
                {
                    int val = Convert.ToInt32(list[i], CultureInfo.InvariantCulture);
                    switch (val)
                    {
                        case (int)ArticleAutoFilter.Category:
                            this.chkCategory.Checked = true;
                            break;
                        case (int)ArticleAutoFilter.Vendor:
                            this.chkVendor.Checked = true;
                            break;
                        case (int)ArticleAutoFilter.Product:
                            this.chkProduct.Checked = true;
                            break;
                        case (int)ArticleAutoFilter.Article:
                            this.chkArticle.Checked = true;
                            break;
                        case (int)ArticleAutoFilter.SearchOption:
                            this.chkSearchOption.Checked = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the comma list that SetAutoFilter reads, always in the order Category, Vendor,
        /// Product, Article, SearchOption. Each of the first four is written with a trailing comma,
        /// and SearchOption comes last without one. The final TrimEnd removes the trailing comma
        /// left when SearchOption is unchecked. No boxes checked gives an empty string.
        /// </summary>
        private string GetAutoFiltering()
        {
            char[] trimChar = new char[] { ',' };
            string autoFilter = string.Empty;

            if (this.chkCategory.Checked)
            {
                autoFilter += Convert.ToInt32(ArticleAutoFilter.Category, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ",";
            }
            if (this.chkVendor.Checked)
            {
                autoFilter += Convert.ToInt32(ArticleAutoFilter.Vendor, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ",";
            }
            if (this.chkProduct.Checked)
            {
                autoFilter += Convert.ToInt32(ArticleAutoFilter.Product, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ",";
            }
            if (this.chkArticle.Checked)
            {
                autoFilter += Convert.ToInt32(ArticleAutoFilter.Article, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ",";
            }
            if (this.chkSearchOption.Checked)
            {
                autoFilter += Convert.ToInt32(ArticleAutoFilter.SearchOption);
            }

            if (!string.IsNullOrEmpty(autoFilter))
            {
                autoFilter = autoFilter.TrimEnd(trimChar);
            }

            return autoFilter;
        }
        
        /// <summary>
        /// Reads the four '|' sections that GetFilterSettings writes: article type ids, category
        /// ids, featured identifier and search options. Sections after the first may be missing or
        /// empty. The featured identifier is either a bit mask or the name FeaturedLevel.All.
        /// </summary>
        private void SetFilterElements(string value)
        {
            // Bit values of the featured-level mask: 8 is None, 4 is level one, 2 is level two and
            // 1 is level three.
            int featuredNone = 8;
            int featuredHighlight1 = 4;
            int featuredHighlight2 = 2;
            int featuredStandard = 1;

            // String.Split always returns at least one element, so list[0] is safe to read; the
            // emptiness test is what actually guards the first section.
            string[] list = value.Split(new char[] { '|' });
            if (list.Length != 0 && !string.IsNullOrEmpty(list[0]))
            {
                string[] articleTypes = list[0].Split(new char[] { ',' });
                for (int i = 0; i < articleTypes.Length; i++)
                {
                    foreach (ArticleType type in this._articleTypes)
                    {
                        // Stored ids that no site type has are skipped. A non-numeric id throws
                        // FormatException here.
                        if (type.Id == Convert.ToInt32(articleTypes[i], CultureInfo.InvariantCulture))
                        {
                            this.lstArticleType.Items.Add(new ListItem(type.ArticleTypeName, type.Id.ToString(CultureInfo.InvariantCulture)));
                        }
                    }
                }
            }
            if (list.Length > 1 && !string.IsNullOrEmpty(list[1]))
            {
                string[] categories = list[1].Split(new char[] { ',' });
                for (int i = 0; i < categories.Length; i++)
                {
                    // Category ids must be numeric. Each one is looked up individually through the
                    // category service.
                    int catId = Convert.ToInt32(categories[i], CultureInfo.InvariantCulture);
                    Category category = this._categoryService.GetById(catId);
                    this.lstCategory.Items.Add(new ListItem(category.Name, category.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
            if (list.Length > 2 && !string.IsNullOrEmpty(list[2]))
            {
                string featuredIdentifier = list[2];
                if (!string.IsNullOrEmpty(featuredIdentifier))
                {
              
                    int featuredIdentifierInt = 0;
                    // Example: the mask 12 is 8 + 4, so None and level one are checked and levels
                    // two and three are left unchanged.
                    if (int.TryParse(featuredIdentifier, out featuredIdentifierInt))
                    {
                        int derivedFeaturedStandard = featuredIdentifierInt & featuredStandard;
                        int derivedFeaturedHighlight2 = featuredIdentifierInt & featuredHighlight2;
                        int derivedFeaturedHighlight1 = featuredIdentifierInt & featuredHighlight1;
                        int derivedFeaturedIdentifierNone = featuredIdentifierInt & featuredNone;

                        // All is cleared whenever a numeric mask is read, since a mask always
                        // means a specific selection.
                        chkFeaturedLevelAll.Checked = false;

                        if (derivedFeaturedIdentifierNone == featuredNone)
                        {
                            this.chkFeaturedLevelNone.Checked = true;
                        }
                        if (derivedFeaturedHighlight1 == featuredHighlight1)
                        {
                            this.chkFeaturedLevelOne.Checked = true;
                        }
                        if (derivedFeaturedHighlight2 == featuredHighlight2)
                        {
                            this.chkFeaturedLevelTwo.Checked = true;
                        }
                        if (derivedFeaturedStandard == featuredStandard)
                        {
                            this.chkFeaturedLevelThree.Checked = true;
                        }
                    }
                    else
                    {
                        // Only the exact name of FeaturedLevel.All is recognised. It checks All
                        // and disables the four individual levels. Any other text leaves the
                        // checkboxes as they were.
                        if (featuredIdentifier == FeaturedLevel.All.ToString())
                        {
                            this.chkFeaturedLevelAll.Checked = true;
                            this.chkFeaturedLevelNone.Enabled = false;
                            this.chkFeaturedLevelOne.Enabled = false;
                            this.chkFeaturedLevelTwo.Enabled = false;
                            this.chkFeaturedLevelThree.Enabled = false;
                        }
                    }
                }
            }
            if (list.Length > 3 && !string.IsNullOrEmpty(list[3]))
            {
                // The whole fourth section is passed to the service unsplit.
                SearchOptionCollection searchOptions = this._searchCategoryService.GetSearchOptions(list[3]);
                foreach (SearchOption searchOpt in searchOptions)
                {
                    // Names are HTML-decoded for display, matching
                    // btnAddManualSearchOptions_Click.
                    this.lstManualSearchOptions.Items.Add(new ListItem(Server.HtmlDecode(searchOpt.Name), searchOpt.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Emits a startup script that sets a client variable to the comma-joined names of the
        /// site's article types. The IsStartupScriptRegistered check keeps the script from being
        /// registered twice under the "SetClientData" key.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            StringBuilder articleTypes = new StringBuilder();
            for (int i = 0; i < this._articleTypes.Count; i++)
            {
                articleTypes.Append(this._articleTypes[i].ArticleTypeName);
                if (i != this._articleTypes.Count - 1)
                {
                    articleTypes.Append(",");
                }
            }

            //Escape Qoute
            articleTypes = articleTypes.Replace("'", "\\'");

            //register client array
            if (!Page.ClientScript.IsStartupScriptRegistered("SetClientData"))
            {
                string startupScript = "<script type=\"text/javascript\">articleType='" + articleTypes.ToString() + "';</script>";
                Page.ClientScript.RegisterStartupScript(typeof(string), "SetClientData", startupScript);
            }            
        }

        /// <summary>
        /// Looks each list item up by its display Text in _articleTypes instead of using the item
        /// Value. A comma is appended between positions, with none after the last item.
        /// </summary>
        private string GetSelectedArticleTypeIdList()
        {
            StringBuilder articleTypeIds = new StringBuilder();

            for (int i = 0; i < this.lstArticleType.Items.Count; i++)
            {
                ListItem item = this.lstArticleType.Items[i];
                foreach (ArticleType type in this._articleTypes)
                {
                    if (type.ArticleTypeName == item.Text)
                    {
                        articleTypeIds.Append(type.Id.ToString(CultureInfo.InvariantCulture));
                        break;
                    }
                }
                if (i != this.lstArticleType.Items.Count - 1)
                {
                    articleTypeIds.Append(",");
                }
            }
            return articleTypeIds.ToString();
        }

        /// <summary>
        /// Joins the list item values in display order, so btnUp_Click and btnDown_Click decide the
        /// saved order. The trailing comma is removed only when the text is longer than one
        /// character. For example, one item with value 5 gives "5," and then "5". An empty list
        /// returns "".
        /// </summary>
        private string GetManualArticleList()
        {
            StringBuilder articleIdList = new StringBuilder();
            foreach (ListItem item in this.lstArticle.Items)
            {
                articleIdList.Append(item.Value);
                articleIdList.Append(",");
            }

            string text = articleIdList.ToString();
            if (text.Length > 1)
            {
                text = text.Remove(text.Length - 1, 1);
            }
            return text;
        }

        private string GetArticleListDisplaySettingValue()
        {
            return ArticleListSettingsHelper.GetSettingValue(this.lstArticleListDisplaySetting);
        }

        /// <summary>
        /// Produces the "types|categories|featured|searchOptions" string that SetFilterElements
        /// parses. For example, types 3 and 4, no categories, mask 12 and search option 9 give
        /// "3,4||12|9".
        /// </summary>
        private string GetFilterSettings()
        {
            string filterSettings = this.GetSelectedArticleTypeIdList() + "|" + this.GetSelectedIdList(this.lstCategory) + "|" + this.GetSelectedFeaturedIdentifierList() + "|" + this.GetSelectedIdList(this.lstManualSearchOptions);
            return filterSettings;
        }

        /// <summary>
        /// Returns the text of FeaturedLevel.All when All is checked. Otherwise the article service
        /// combines the four level checkboxes into a number, which SetFilterElements reads back as
        /// the 8/4/2/1 mask.
        /// </summary>
        private string GetSelectedFeaturedIdentifierList()
        {
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
            string featuredIdentifierString = string.Empty;

      
            if (chkFeaturedLevelAll.Checked)
            {
                featuredIdentifierString = FeaturedLevel.All.ToString();
            }
            else
            {
                featuredIdentifierString = articleService.GetFeaturedIdentifier(
                chkFeaturedLevelNone.Checked, chkFeaturedLevelOne.Checked, chkFeaturedLevelTwo.Checked, chkFeaturedLevelThree.Checked).ToString(CultureInfo.InvariantCulture);
            }

            return featuredIdentifierString;
        }

        /// <summary>
        /// Adds an article type by its trimmed name, provided the name is not already listed and
        /// matches a site type. The text box is cleared, and the four dependent dropdowns are
        /// rebuilt even when nothing was added. The types on offer determine which display, sort,
        /// group and filter options are available.
        /// </summary>
        protected void btnAddArticleType_Click(object sender, EventArgs e)
        {
            string articleTypeName = this.txtArticleTypeFilter.Text.Trim();
            if (!string.IsNullOrEmpty(articleTypeName))
            {
                if (!this.IsContainListItem(this.lstArticleType, articleTypeName))
                {
                    if (this.IsInArticleTypes(articleTypeName))
                    {
                        // First cannot throw here, because IsInArticleTypes has already confirmed
                        // that a type with this trimmed name exists.
                        var articleType = this._articleTypes.First(articleType1 => articleType1.ArticleTypeName.Trim() == articleTypeName);
                        this.lstArticleType.Items.Add(new ListItem(articleTypeName, articleType.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
            this.txtArticleTypeFilter.Text = string.Empty;
            this.LoadArticleListDisplaySettings();
            this.LoadArticleListSortingParameters();
            this.LoadArticleListGroupingParameters();
            this.LoadArticleListFilterParameters();
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. Stored names are trimmed, and the argument
        /// must already be trimmed by the caller.
        /// </summary>
        private bool IsInArticleTypes(string articleTypeName)
        {
            foreach (ArticleType articleType in this._articleTypes)
            {
                if (articleType.ArticleTypeName.Trim() == articleTypeName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts only an invariant-culture integer that resolves to a category. A non-number or
        /// an unknown id shows the same error message. A category whose name is already listed is
        /// skipped without a message, and the text box is cleared in every case.
        /// </summary>
        protected void btnAddCategory_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtProductCategory.Text.Trim()))
            {
                int categoryId;
                Category category = null;
                if (int.TryParse(this.txtProductCategory.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out categoryId))
                {
                    category = this._categoryService.GetById(categoryId);
                }
                if (category == null)
                {
                    NotifyHelper.SetMessage("Please Select Valid Category ID", "error");
                }
                else if (!this.IsContainListItem(lstCategory, category.Name))
                {
                    this.lstCategory.Items.Add(new ListItem(category.Name, category.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
            this.txtProductCategory.Text = string.Empty;
        }

        /// <summary>
        /// Refuses the removal while any custom property of this type or its associated types
        /// appears in the current settings. The selected article type must be removed here, or
        /// lstArticleType would keep it. After a removal, the dependent dropdowns are rebuilt so
        /// they stop offering that type's parameters.
        /// </summary>
        protected void btnRemoveArticleType_Click(object sender, EventArgs e)
        {
            if (this.lstArticleType.SelectedIndex != -1)
            {
                bool isUsingPropertyInSettings = this.IsArticleTypeCustomPropertiesUsed(Convert.ToInt32(this.lstArticleType.SelectedValue, CultureInfo.InvariantCulture));
                if (!isUsingPropertyInSettings)
                {
                    this.lstArticleType.Items.RemoveAt(this.lstArticleType.SelectedIndex);
                    this.LoadArticleListDisplaySettings();
                    this.LoadArticleListSortingParameters();
                    this.LoadArticleListGroupingParameters();
                    this.LoadArticleListFilterParameters();
                }
                else
                {
                    NotifyHelper.SetMessage("One or more of the custom properties of this article type is used in settings.", "error");
                }
            }
        }

        protected void btnRemoveCategory_Click(object sender, EventArgs e)
        {
            if (this.lstCategory.SelectedIndex != -1)
            {
                this.lstCategory.Items.RemoveAt(this.lstCategory.SelectedIndex);
            }
        }

        /// <summary>
        /// The sorting lists are rebuilt because the "Article" default sort is offered only while
        /// lstArticle is empty.
        /// </summary>
        protected void btnRemoveArticle_Click(object sender, EventArgs e)
        {
            if (this.lstArticle.SelectedIndex != -1)
            {
                this.lstArticle.Items.RemoveAt(this.lstArticle.SelectedIndex);
                this.LoadArticleListSortingParameters();
            }
        }

        /// <summary>
        /// Moves the selected manual article up one place by removing it and reinserting it. For
        /// example, the item at index 2 moves to index 1. The first item, or no selection, does
        /// nothing.
        /// </summary>
        protected void btnUp_Click(object sender, EventArgs e)
        {
            int selectedIndex = this.lstArticle.SelectedIndex;
            if (selectedIndex >= 0)
            {
                int nextUpIndex = selectedIndex - 1;
                if (nextUpIndex > -1)
                {
                    ListItem item = this.lstArticle.Items[selectedIndex];
                    this.lstArticle.Items.RemoveAt(selectedIndex);
                    this.lstArticle.Items.Insert(nextUpIndex, item);
                }
            }
        }

        /// <summary>
        /// The mirror of btnUp_Click. The last item cannot move down because its next index equals
        /// Items.Count.
        /// </summary>
        protected void btnDown_Click(object sender, EventArgs e)
        {
            int selectedIndex = this.lstArticle.SelectedIndex;
            if (selectedIndex >= 0)
            {
                int nextDownIndex = selectedIndex + 1;
                if (nextDownIndex < this.lstArticle.Items.Count)
                {
                    ListItem item = this.lstArticle.Items[selectedIndex];
                    this.lstArticle.Items.RemoveAt(selectedIndex);
                    this.lstArticle.Items.Insert(nextDownIndex, item);
                }
            }
        }

        /// <summary>
        /// Unlike the category and search option handlers, TryParse here uses the current culture.
        /// Both a non-numeric id and an unknown article give the same error. A title that is
        /// already listed is skipped without a message. Sorting is rebuilt after any non-empty
        /// entry, because the list's contents affect the "Article" default-sort option.
        /// </summary>
        protected void btnAddArticle_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtManualArticles.Text.Trim()))
            {
                int articleId;
                if (int.TryParse(this.txtManualArticles.Text.Trim(), out articleId))
                {
                    Article article = this._articleService.GetArticle(articleId);
                    if (article != null)
                    {
                        if (!this.IsContainListItem(lstArticle, article.Title))
                        {
                            this.lstArticle.Items.Add(new ListItem(article.Title, article.Id.ToString(CultureInfo.InvariantCulture)));
                        }
                    }
                    else
                    {
                        NotifyHelper.SetMessage("Please Select Valid Article ID", "error");
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Please Select Valid Article ID", "error");
                }
                this.LoadArticleListSortingParameters();
            }
            this.txtManualArticles.Text = string.Empty;
        }

        /// <summary>
        /// Adds the selected display setting unless its label is already listed. Author title,
        /// organization and degree need Author Name in the list first. The item is added and then
        /// taken off again from the last index when Author Name is missing.
        /// </summary>
        protected void btnAddDisplaySettings_Click(object sender, EventArgs e)
        {
            string label = this.ddlArticleListDisplaySetting.SelectedItem.Text;
            if (!this.IsItemAdded(label, this.lstArticleListDisplaySetting))
            {
                string articleDisplaySettingValue = this.ddlArticleListDisplaySetting.SelectedItem.Value;
                this.lstArticleListDisplaySetting.Items.Add(new ListItem(label, articleDisplaySettingValue));
                int value = 0;
                int.TryParse(this.ddlArticleListDisplaySetting.SelectedItem.Value, out value);
                if (value == (int)ArticleListDisplaySetting.AuthorTitle ||
                    value == (int)ArticleListDisplaySetting.AuthorOrganization ||
                    value == (int)ArticleListDisplaySetting.AuthorDegree)
                {
                    if (!IsItemExists(EnumHelper.ArticleListDisplaySettings(ArticleListDisplaySetting.AuthorName), this.lstArticleListDisplaySetting))
                    {
                        this.lstArticleListDisplaySetting.Items.RemoveAt(this.lstArticleListDisplaySetting.Items.Count - 1);
                        NotifyHelper.SetMessage("Please add Article Author Names setting and save first", "error");
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the selected display setting upward. Index 0 and no selection are ignored.
        /// </summary>
        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (this.lstArticleListDisplaySetting.SelectedIndex != -1 && this.lstArticleListDisplaySetting.SelectedIndex != 0)
            {
                int moveUpIndex = this.lstArticleListDisplaySetting.SelectedIndex - 1;
                ListItem item = this.lstArticleListDisplaySetting.Items[this.lstArticleListDisplaySetting.SelectedIndex];
                this.lstArticleListDisplaySetting.Items.RemoveAt(this.lstArticleListDisplaySetting.SelectedIndex);
                this.lstArticleListDisplaySetting.Items.Insert(moveUpIndex, item);
            }
        }

        /// <summary>
        /// Swaps the selected display setting downward. The last index and no selection are
        /// ignored.
        /// </summary>
        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (this.lstArticleListDisplaySetting.SelectedIndex != -1 && this.lstArticleListDisplaySetting.SelectedIndex != this.lstArticleListDisplaySetting.Items.Count - 1)
            {
                int moveDownIndex = this.lstArticleListDisplaySetting.SelectedIndex + 1;
                ListItem item = this.lstArticleListDisplaySetting.Items[this.lstArticleListDisplaySetting.SelectedIndex];
                this.lstArticleListDisplaySetting.Items.RemoveAt(this.lstArticleListDisplaySetting.SelectedIndex);
                this.lstArticleListDisplaySetting.Items.Insert(moveDownIndex, item);
            }
        }

        /// <summary>
        /// Enforces the reverse of the add rule: Author Name cannot be removed while author title,
        /// organization or degree is still listed. That case shows only a warning; every other item
        /// is removed directly.
        /// </summary>
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.lstArticleListDisplaySetting.SelectedIndex != -1)
            {
                int value = 0;
                int.TryParse(this.lstArticleListDisplaySetting.SelectedItem.Value, out value);
                if (value == (int)ArticleListDisplaySetting.AuthorName)
                {
                    bool authorTitles = IsItemExists(EnumHelper.ArticleListDisplaySettings(ArticleListDisplaySetting.AuthorTitle), this.lstArticleListDisplaySetting);
                    bool authorOrg = IsItemExists(EnumHelper.ArticleListDisplaySettings(ArticleListDisplaySetting.AuthorOrganization), this.lstArticleListDisplaySetting);
                    bool authorDegrees = IsItemExists(EnumHelper.ArticleListDisplaySettings(ArticleListDisplaySetting.AuthorDegree), this.lstArticleListDisplaySetting);
                    if (authorTitles || authorOrg || authorDegrees)
                    {
                        NotifyHelper.SetMessage("Please Remove Author Degree, Author Organization, Author Speaker-Title before removing Author Name", "warning");
                    }
                    else
                    {
                        this.lstArticleListDisplaySetting.Items.RemoveAt(this.lstArticleListDisplaySetting.SelectedIndex);
                    }
                }
                else
                {
                    this.lstArticleListDisplaySetting.Items.RemoveAt(this.lstArticleListDisplaySetting.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// The "-1" placeholder clears the text box; any other choice copies the class name (the
        /// item Text) into it.
        /// </summary>
        protected void ddlCssClasses_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ddlCssClasses.SelectedItem.Value != "-1")
            {
                this.txtCssClass.Text = ddlCssClasses.SelectedItem.Text;
            }
            else
            {
                this.txtCssClass.Text = string.Empty;
            }
        }        

        /// <summary>
        /// Every check runs, even after one fails, so several messages may be raised through
        /// NotifyHelper in one save. Two checks also record a tab index in hdnTabIndex.
        /// </summary>
        private bool ValidateSettings()
        {
            bool isValidSettings = true;

            ArticleListDisplaySettingCollection displaySettings = new ArticleListDisplaySettingCollection();
            foreach (ListItem item in this.lstArticleListDisplaySetting.Items)
            {
                // Display settings are mapped back to enum values by their visible text.
                displaySettings.Add(EnumHelper.GetArticleListDisplaySettings(item.Text));
            }

            if (displaySettings.Count > 0)
            {
                // The helper decides validity from the VideoLength setting and the video-list
                // flag; the message on failure states the rule.
                isValidSettings = ArticleListSettingsHelper.IsValidDisplaySetting(displaySettings, ArticleListDisplaySetting.VideoLength, this.chkVideoList.Checked);
                if (!isValidSettings)
                {
                    NotifyHelper.SetMessage("Only video lists are allowed video length as a display setting", "error");
                }
            }
            else
            {
                NotifyHelper.SetMessage("Please select 'Article list display settings'.", "error");
                hdnTabIndex.Value = "1";
                isValidSettings = false;
            }

            // This is raised as a warning but still fails validation, so the save is blocked.
            if (!string.IsNullOrEmpty(this.txtMaxArticles.Text) && this.chkDisplayFilter.Checked)
            {
                NotifyHelper.SetMessage("Adding max number of articles and enable public filtering, will lead to invalid filtering results.", "warning");
                isValidSettings = false;
            }

            // Randomization switches which count is required: articles per page when it is off,
            // and the maximum number of articles when it is on.
            if (!this.chkRandomization.Checked && string.IsNullOrEmpty(this.txtNumberOfArticlesPerPage.Text))
            {
                NotifyHelper.SetMessage("Please enter 'Number of articles per page'.", "error");
                hdnTabIndex.Value = "2";
                isValidSettings = false;
            }

            if (this.chkRandomization.Checked && string.IsNullOrEmpty(this.txtMaxArticles.Text))
            {
                NotifyHelper.SetMessage("Please enter 'Max number of articles'.", "error");
                isValidSettings = false;
            }

            // A chosen custom filter-by parameter needs a value.
            if (this.ddlCustomFilterParameters.SelectedValue != "-1" && string.IsNullOrEmpty(this.txtCustomParameterValue.Text))
            {
                NotifyHelper.SetMessage("Please enter 'Filter By Values' for selected 'Filter By' Custom Parameters.", "error");
                isValidSettings = false;
            }

            if (this.chkFilterByTags.Checked && string.IsNullOrEmpty(this.txtFilteringTags.Text.Trim()))
            {
                NotifyHelper.SetMessage("Please enter 'Tag Names'.", "error");
                isValidSettings = false;
            }
    
    
            // At least one featured-level box, All included, must be ticked.
            if (!chkFeaturedLevelAll.Checked && !chkFeaturedLevelNone.Checked
                && !chkFeaturedLevelOne.Checked && !chkFeaturedLevelTwo.Checked && !chkFeaturedLevelThree.Checked)
            {
                NotifyHelper.SetMessage("Please select 'Filter(Featured Identifier)'.", "error");
                isValidSettings = false;
            }

            // Subhome display depends on subhome filtering being enabled.
            if (this.chkSubHomeDisplay.Checked && !this.chkSubHomeFiltering.Checked)
            {
                NotifyHelper.SetMessage("'Display Only Directly Related Articles In Subhome' can only be enabled if Subhome Filtering is enabled.", "error");
                isValidSettings = false;
            }

            // Public filtering needs at least one source: the vendor box, the category box or a
            // custom filter parameter.
            if (this.chkDisplayFilter.Checked && !this.dynamicFilterVendorCheck.Checked && !this.dynamicFilterCategoryCheck.Checked && this.lstFilterParameters.Items.Count <= 0)
            {
                NotifyHelper.SetMessage("Please add category, vendor or custom filter parameter to enable dynamic filtering.", "error");
                isValidSettings = false;
            }

         

            return isValidSettings;
        }

        /// <summary>
        /// Rebuilds the display-setting choices for the currently selected article types. Entries
        /// that share a display text are merged by AddToDropDownList.
        /// </summary>
        private void LoadArticleListDisplaySettings()
        {
            ddlArticleListDisplaySetting.Items.Clear();
            List<int> selectedTypes = this.GetFilteredArticleTypeIdList();
            var articleListDisplayItems = ArticleListSettingsHelper.GetArticleListDisplayItems(selectedTypes);

            foreach (string key in articleListDisplayItems.AllKeys)
            {
                this.AddToDropDownList(ddlArticleListDisplaySetting, articleListDisplayItems, key);
            }
        }

        /// <summary>
        /// Rebuilds both sort dropdowns for the selected types. ddlArticleSorting never offers
        /// ArticleDate or Article. ddlDefaultSort offers ArticleDate always and Article only while
        /// no manual articles are listed. If the remembered sort is no longer an item, the
        /// ArgumentOutOfRangeException from SelectedValue is caught and Featured is selected
        /// instead.
        /// </summary>
        private void LoadArticleListSortingParameters()
        {
            this.ddlArticleSorting.Items.Clear();
            this.ddlDefaultSort.Items.Clear();
            List<int> selectedTypes = this.GetFilteredArticleTypeIdList();
            var listSortingParameters = ArticleListSettingsHelper.GetListSortingParameters(selectedTypes);
            int itemId = (int)SortParameter.Article;
            string strItemId = itemId.ToString(CultureInfo.InvariantCulture);
            int artDateLatestFirst = (int)SortParameter.ArticleDate;
            string strArtDateLatestFirst = artDateLatestFirst.ToString(CultureInfo.InvariantCulture);
            int defaultSortId = (int)SortParameter.Featured;

            foreach (string key in listSortingParameters.AllKeys)
            {
                if (key != strArtDateLatestFirst && key != strItemId)
                {
                    //'Date Published (Latest first)' parameter and 'Article' cannot be added as selectable sorting parameter.
                    this.AddToDropDownList(ddlArticleSorting, listSortingParameters, key);
                }
                if (key == strItemId && lstArticle.Items.Count == 0)
                {
                    AddToDropDownList(ddlDefaultSort, listSortingParameters, key);
                }
                else if (key != strItemId)
                {
                    AddToDropDownList(ddlDefaultSort, listSortingParameters, key);
                }
            }
            try
            {
                this.ddlDefaultSort.SelectedValue = this._sortByIdValue;
            }
            catch (ArgumentOutOfRangeException)
            {
                //featured
                this.ddlDefaultSort.SelectedValue = defaultSortId.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Rebuilds the group-by choices and reselects _groupByIdValue only if one of the keys
        /// equals it exactly. Otherwise the list's default selection stays.
        /// </summary>
        private void LoadArticleListGroupingParameters()
        {
            this.ddlGroupBy.Items.Clear();
            List<int> selectedTypes = this.GetFilteredArticleTypeIdList();
            var listGroupingParameters = ArticleListSettingsHelper.GetListGroupingParameters(selectedTypes);

            foreach (string key in listGroupingParameters.AllKeys)
            {
                AddToDropDownList(ddlGroupBy, listGroupingParameters, key);

                if (key == _groupByIdValue)
                {
                    this.ddlGroupBy.SelectedValue = _groupByIdValue;
                }
            }
        }

        /// <summary>
        /// The same keys fill both filter dropdowns. ddlFilterParameters gets a "None" item only
        /// when the helper returns nothing, and btnAddFilterParameters_Click ignores that "-1".
        /// ddlCustomFilterParameters always starts with "None", so the "-1" default can be
        /// selected.
        /// </summary>
        private void LoadArticleListFilterParameters()
        {
            this.ddlFilterParameters.Items.Clear();
            this.ddlCustomFilterParameters.Items.Clear();
            List<int> selectedTypes = this.GetFilteredArticleTypeIdList();
            var listFilterParameters = ArticleListSettingsHelper.GetListFilterParameters(selectedTypes);

            foreach (string key in listFilterParameters.AllKeys)
            {
                AddToDropDownList(ddlFilterParameters, listFilterParameters, key);
                AddToDropDownList(ddlCustomFilterParameters, listFilterParameters, key);
            }
            if (listFilterParameters.Count == 0)
            {
                ddlFilterParameters.Items.Insert(0, new ListItem("None", "-1"));
            }
            ddlCustomFilterParameters.Items.Insert(0, new ListItem("None", "-1"));
            ddlCustomFilterParameters.SelectedValue = _customFilterByParameterId;
        }

        /// <summary>
        /// Reads the ids from the item Values, which the adding code in this page always sets to
        /// the type Id.
        /// </summary>
        private List<int> GetFilteredArticleTypeIdList()
        {
            List<int> selectedTypes = new List<int>();
            foreach (ListItem item in this.lstArticleType.Items)
            {
                selectedTypes.Add(Convert.ToInt32(item.Value, CultureInfo.InvariantCulture));
            }
            return selectedTypes;
        }

        /// <summary>
        /// Adds the chosen sort parameter to the list unless an item with the same label is already
        /// there.
        /// </summary>
        protected void btnAddSortingParameter_Click(object sender, EventArgs e)
        {
            if (!this.IsItemAdded(this.ddlArticleSorting.SelectedItem.Text, this.lstSortingParameters))
            {
                string value = this.ddlArticleSorting.SelectedItem.Value;
                string label = this.ddlArticleSorting.SelectedItem.Text;
                this.lstSortingParameters.Items.Add(new ListItem(label, value));
            }
        }

        protected void btnRemoveSortParameter_Click(object sender, EventArgs e)
        {
            if (this.lstSortingParameters.SelectedIndex != -1)
            {
                this.lstSortingParameters.Items.RemoveAt(this.lstSortingParameters.SelectedIndex);
            }
        }

        private string GetSortingParameterSettingValue()
        {
            return ArticleListSettingsHelper.GetSettingValue(this.lstSortingParameters);
        }

        /// <summary>
        /// Clears the list before the helper refills it, so loading a second time does not
        /// duplicate entries. The delegate lets the helper resolve the display name of each stored
        /// entry.
        /// </summary>
        private void DisplayArticleListDisplaySettings(ModuleInstanceSetting setting)
        {
            this.lstArticleListDisplaySetting.Items.Clear();
            this.hdnArticleDisplaySettingsValue.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            ArticleListSettingName d = new ArticleListSettingName(ArticleListSettingsHelper.GetArticleListDisplaySettingName);
            ArticleListSettingsHelper.SetSettingValue(setting.Value, this.lstArticleListDisplaySetting, d);
        }

        private void DisplaySortingParameterSettings(ModuleInstanceSetting setting)
        {
            this.lstSortingParameters.Items.Clear();
            this.hdnSortParameters.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            ArticleListSettingName d = new ArticleListSettingName(ArticleListSettingsHelper.GetSortingParameterSettingName);
            ArticleListSettingsHelper.SetSettingValue(setting.Value, this.lstSortingParameters, d);
        }

        /// <summary>
        /// Gathers the custom properties of the type and of every associated type. It then looks
        /// for any of them in the display settings, the default sort, the sort list, the group-by,
        /// the filter list and the custom filter-by, stopping at the first match.
        /// </summary>
        private bool IsArticleTypeCustomPropertiesUsed(int articleTypeId)
        {
            CustomPropertyCollection properties = ArticleListSettingsHelper.GetCustomProperties(articleTypeId);
            ArticleTypeCollection articleTypes = ArticleListSettingsHelper.GetAssociatedArticleTypes(articleTypeId);
            foreach (ArticleType articleType in articleTypes)
            {
                properties.AddRange(ArticleListSettingsHelper.GetCustomProperties(articleType.Id));
            }

            bool isPropertyExist = false;
            foreach (ListItem item in this.lstArticleListDisplaySetting.Items)
            {
                isPropertyExist = ArticleListSettingsHelper.IsCustomPropertyExist(item.Value, properties);
                if (isPropertyExist)
                {
                    break;
                }
            }

            if (!isPropertyExist)
            {
                isPropertyExist = ArticleListSettingsHelper.IsCustomPropertyExist(this.ddlDefaultSort.SelectedValue, properties);
            }

            if (!isPropertyExist)
            {
                foreach (ListItem item in this.lstSortingParameters.Items)
                {
                    isPropertyExist = ArticleListSettingsHelper.IsCustomPropertyExist(item.Value, properties);
                    if (isPropertyExist)
                    {
                        break;
                    }
                }
            }

            if (!isPropertyExist)
            {
                isPropertyExist = ArticleListSettingsHelper.IsCustomPropertyExist(this.ddlGroupBy.SelectedValue, properties);
            }

            if (!isPropertyExist)
            {
                foreach (ListItem item in this.lstFilterParameters.Items)
                {
                    isPropertyExist = ArticleListSettingsHelper.IsCustomPropertyExist(item.Value, properties);
                    if (isPropertyExist)
                    {
                        break;
                    }
                }
            }

            if (!isPropertyExist)
            {
                isPropertyExist = ArticleListSettingsHelper.IsCustomPropertyExist(this.ddlCustomFilterParameters.SelectedValue, properties);
            }

            return isPropertyExist;
        }
        /// <summary>
        /// The title the dialog base class shows for this settings page.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Article List";
            }
        }

        /// <summary>
        /// No name resolver is passed for filter parameters.
        /// </summary>
        private void DisplayCustomFilterParameters(ModuleInstanceSetting setting)
        {
            this.lstFilterParameters.Items.Clear();
            ArticleListSettingsHelper.SetSettingValue(setting.Value, this.lstFilterParameters, null);
        }

        /// <summary>
        /// Nothing is collected and base.OnSave is not called when validation fails. Each call
        /// pairs a setting name with the Id that OnInit put in the hidden field and with the
        /// current control value. base.OnSave runs last, after every setting has been added.
        /// </summary>
        public override void OnSave()
        {
            if (this.ValidateSettings())
            {
                AddModuleSettingToCollection(this.hdnNoOfArticlesPerPage.Value, "ArticleListPageSize", this.txtNumberOfArticlesPerPage.Text);
                AddModuleSettingToCollection(this.hdnMaxArticles.Value, "ArticleListMaxArticles", this.txtMaxArticles.Text);
                AddModuleSettingToCollection(this.hdnTotalNoOfSlots.Value, "ArticleListMaxArticlesToRandomized", this.txtTotalNoOfSlots.Text);
                AddModuleSettingToCollection(this.hdnShowReadMoreLink.Value, "ArticleListShowReadMoreLink", this.GetCheckBoxState(this.chkShowReadMoreLink));
                AddModuleSettingToCollection(this.hdnSynopsisReadMoreLinkText.Value, "SynopsisReadMoreLinkText", this.txtSynopsisReadMoreLinkText.Text.Trim());
                AddModuleSettingToCollection(this.hdnSynopsisLength.Value, "ArticleSynopsisLength", this.txtSynopsisLength.Text.Trim());
                AddModuleSettingToCollection(this.hdnTitleDisplayLength.Value, "ArticleListArticleTitleTruncateLength", this.txtTitleDisplayLength.Text.Trim());
                AddModuleSettingToCollection(this.hdnThumbSize.Value, "ThumbnailDisplaySize", this.ddlThumbSize.SelectedValue);
                AddModuleSettingToCollection(this.hdnCustomThumbSize.Value, "ArticleListCustomThumbnailSize", this.txtCustomThumbSize.Text.Trim());
                AddModuleSettingToCollection(this.hdnFilterElements.Value, "ArticleFilteringElements", this.GetFilterSettings());
                AddModuleSettingToCollection(this.hdnRSSArticleUrl.Value, "RSSFeedArticleList", this.txtExternalRssUrl.Text.Trim());
                AddModuleSettingToCollection(this.hdnShortTitle.Value, "DisplayShortTitle", this.GetCheckBoxState(this.chkShortTitle));
                AddModuleSettingToCollection(this.hdnSubhomeTitle.Value, "ArticleListDisplaySubHomePrefix", this.GetCheckBoxState(this.chkSubhomeTitle));
                AddModuleSettingToCollection(this.hdnDefaultTitlePrefix.Value, "ArticleListDefaultTitlePrefix", this.txtDefaultTitlePrefix.Text);
                AddModuleSettingToCollection(this.hdnSubHomeFiltering.Value, "ArticleListSubHomeFiltering", this.GetCheckBoxState(this.chkSubHomeFiltering));
                AddModuleSettingToCollection(this.hdnEnablePaging.Value, "ArticleListPaging", this.GetCheckBoxState(this.chkEnablePaging));
                AddModuleSettingToCollection(this.hdnEnablePagingOnTop.Value, "ArticleListPagingOnTop", this.GetCheckBoxState(this.chkEnablePagingOnTop));
                AddModuleSettingToCollection(this.hdnEnableElasticsearchManager.Value, "ArticleListEnableElasticsearch", this.GetCheckBoxState(this.chkEnableElasticsearchManager));
                AddModuleSettingToCollection(this.hdnEnableOnDemandSorting.Value, "EnableArticleListOnDemandSorting", this.GetCheckBoxState(this.chkEnableOnDemandSorting));
                AddModuleSettingToCollection(this.hdnSortParameters.Value, "ArticleListSortingParameters", GetSortingParameterSettingValue());
                // The group-by parameter and its numeric order are packed into one value, which
                // the helper's GetGroupByParameter and GetGroupByFieldSortOrder unpack on load.
                string groupBy = ArticleListSettingsHelper.GetGroupingParameterWithSortOrder(this.ddlGroupBy.SelectedValue, (SortOrder)int.Parse(ddlGroupByOrder.SelectedValue, CultureInfo.InvariantCulture));
                AddModuleSettingToCollection(this.hdnGroupById.Value, "ArticleListGroupByItem", groupBy);
                AddModuleSettingToCollection(this.hdnDisplayGroupHeading.Value, "DisplayArticleGroupHeading", this.GetCheckBoxState(this.chkGroupHeading));
                AddModuleSettingToCollection(this.hdnManualListing.Value, "ArticleListManualListing", this.GetManualArticleList());
                AddModuleSettingToCollection(this.hdnDisplayFilter.Value, "ArticleListDisplayFilter", this.GetCheckBoxState(this.chkDisplayFilter));
                AddModuleSettingToCollection(this.dynamicFilterCategoryHiddenField.Value, "ArticleListDynamicFilterByCategory", this.GetCheckBoxState(this.dynamicFilterCategoryCheck));
                AddModuleSettingToCollection(this.dynamicFilterVendorHiddenField.Value, "ArticleListDynamicFilterByVendor", this.GetCheckBoxState(this.dynamicFilterVendorCheck));
                AddModuleSettingToCollection(this.hdnHideWhenEmpty.Value, "ArticleListHideWhenEmpty", this.GetCheckBoxState(this.chkHideWhenEmpty));
                AddModuleSettingToCollection(this.hdnOpenInNewWindow.Value, "ArticleListOpenInNewWindow", this.GetCheckBoxState(this.openInNewWindowCheckBox));
                AddModuleSettingToCollection(this.loadDefaultArticlesWhenEmptyHidden.Value, "LoadDefaultArticlesWhenEmpty", this.GetCheckBoxState(this.loadDefaultArticlesWhenEmptyCheckBox));
                AddModuleSettingToCollection(this.hdnArticleDisplaySettingsValue.Value, "ArticleListDisplaySettings", this.GetArticleListDisplaySettingValue());
                AddModuleSettingToCollection(this.hdnCssClasses.Value, "ArticleListCssClass", this.txtCssClass.Text);
                AddModuleSettingToCollection(this.hdnVideoList.Value, "ArticleListVideoList", this.GetCheckBoxState(this.chkVideoList));
                AddModuleSettingToCollection(this.hdnShowVideoThumbnail.Value, "ArticleListShowVideoThumbnail", this.GetCheckBoxState(this.chkShowVideoThumbnail));
                AddModuleSettingToCollection(this.hdnVideoPlayerId.Value, "ArticleListBrightcoveVideoPlayerId", this.txtVideoPlayerId.Text.Trim());
                AddModuleSettingToCollection(this.hdnAuthorsList.Value, "ArticleListIsAuthorsList", this.GetCheckBoxState(this.chkAuthorsList));
                // Packs the default sort with its order in the same way. Convert.ToInt32 here and
                // int.Parse above both read the invariant integer text of SortOrder.
                string defaultSort = ArticleListSettingsHelper.GetSortingParameterWithSortOrder(this.ddlDefaultSort.SelectedValue, (SortOrder)Convert.ToInt32(ddlDefaultSortOrder.SelectedValue, CultureInfo.InvariantCulture));
                AddModuleSettingToCollection(this.hdnDefaultSort.Value, "ArticleListDefaultSortByItem", defaultSort);
                AddModuleSettingToCollection(this.hdnRelevancyDistance.Value, "RelatedCategoryRelevancyDistance", this.txtRelevancyDistance.Text);
                AddModuleSettingToCollection(this.hdnAutoFilter.Value, "ArticleListAutoFilter", GetAutoFiltering());
                AddModuleSettingToCollection(this.hdnFilterParameters.Value, "ArticleListCustomFilterParameters", this.GetArticleListFliterParameterSettings());
                AddModuleSettingToCollection(this.hdnFilterByCustomParameter.Value, "ArticleListCustomFilterByParameterValue", this.GetDefaultCustomFilterParameterValues());
                AddModuleSettingToCollection(this.hdnRandomization.Value, "EnableRandomizedArticlesForProducts", this.GetCheckBoxState(this.chkRandomization));
                AddModuleSettingToCollection(this.hdnSubHomeDisplay.Value, "DisplaySubhomeParentArticles", this.GetCheckBoxState(this.chkSubHomeDisplay));
                AddModuleSettingToCollection(this.hdnViewMoreLink.Value, "ArticleListViewMoreLink", this.txtViewMoreLink.Text.Trim());
                AddModuleSettingToCollection(this.hdnViewMoreText.Value, "ArticleListViewMoreLinkText", this.txtViewMoreText.Text.Trim());
                AddModuleSettingToCollection(this.hdnFilterByTags.Value, "ArticleListFilterByTags", this.GetCheckBoxState(this.chkFilterByTags));
                AddModuleSettingToCollection(this.hdnFilteringTags.Value, "ArticleListFilteringTags", this.txtFilteringTags.Text.Trim());
                AddModuleSettingToCollection(this.hdnUnpublishedList.Value, "ArticleListUnpublishedList", this.GetCheckBoxState(this.chkUnpublishedList));
                // An empty publish date is saved as today's date, formatted by the current
                // culture's short date pattern.
                string datePublished = this.txtDatePublished.Text.Trim();
                if (string.IsNullOrEmpty(datePublished))
                {
                    datePublished = DateTime.Today.ToShortDateString();
                }
                AddModuleSettingToCollection(this.hdnDatePublished.Value, "ArticleListDatePublished", datePublished);
                AddModuleSettingToCollection(this.hdnFilterBySite.Value, "ArticleListFilterBySite", this.GetCheckBoxState(this.filterBySite));
                AddModuleSettingToCollection(this.hdnFilterTypes.Value, "ArticleAutomaticFilterType", this.filterTypes.SelectedValue);
                AddModuleSettingToCollection(this.noOfwebAnalyticEnabledArticlesHidden.Value, "NoOfWebAnalyticEnabledArticles", this.noOfwebAnalyticEnabledArticlesTextBox.Text);
                AddModuleSettingToCollection(this.recentArticlesHidden.Value, "ArticleListRecentArticles", this.GetCheckBoxState(this.recentArticlesCheck));
                AddModuleSettingToCollection(this.recentArticlesFromHidden.Value, "ArticleListRecentArticlesFrom", this.recentArticlesFromInput.Text);
                AddModuleSettingToCollection(this.playAutoHidden.Value, "AutoplayFirstVideo", this.GetCheckBoxState(this.playAutoCheck));
                AddModuleSettingToCollection(this.customFilterTypeHdn.Value, "CustomFilterFilterType", this.customFilterType.SelectedValue);
                AddModuleSettingToCollection(this.hdnPageModuleList.Value, "ProviderModule", this.pageModuleList.SelectedValue);
                // The reverse of the load step: the selected enum name is parsed back and stored
                // as its integer text.
                AddModuleSettingToCollection(this.hdnProviderConditionType.Value, "ProviderCondition", Convert.ToInt32(Enum.Parse(typeof(ModuleDependencyType), this.providerConditionType.SelectedValue)).ToString());
                AddModuleSettingToCollection(this.hdnViewMoreFilterParameters.Value, "ViewMoreFilterParameters", this.GetCheckBoxState(this.chkCategoryVMFilter));
                base.OnSave();
            }
        }

        /// <summary>
        /// The list item takes the dropdown's Text as its label and the dropdown's Value as its
        /// value, even though the local variables are named the other way round. Entries with the
        /// same label are not added twice.
        /// </summary>
        protected void btnAddFilterParameters_Click(object sender, EventArgs e)
        {
            if (this.ddlFilterParameters.SelectedValue != "-1")
            {
                if (!this.IsItemAdded(this.ddlFilterParameters.SelectedItem.Text, this.lstFilterParameters))
                {
                    string label = this.ddlFilterParameters.SelectedItem.Value;
                    string value = this.ddlFilterParameters.SelectedItem.Text;
                    this.lstFilterParameters.Items.Add(new ListItem(value, label));
                }
            }
        }

        protected void btnRemoveFilterParameters_Click(object sender, EventArgs e)
        {
            if (this.lstFilterParameters.SelectedIndex != -1)
            {
                this.lstFilterParameters.Items.RemoveAt(this.lstFilterParameters.SelectedIndex);
            }
        }
        private string GetArticleListFliterParameterSettings()
        {
            return ArticleListSettingsHelper.GetSettingValue(this.lstFilterParameters);
        }

        /// <summary>
        /// An empty value leaves the id at "-1" (None). Otherwise the helper returns the parameter
        /// id at index 0 and the escaped filter value at index 1.
        /// </summary>
        private string DisplayCustomFilterByParameters(ModuleInstanceSetting setting)
        {
            string customFilterByParameterId = "-1";
            if (!string.IsNullOrEmpty(setting.Value))
            {
                string[] settingValue = ArticleListSettingsHelper.GetDefaultFilterByCustomProperty(setting.Value);
                customFilterByParameterId = settingValue[0];
                SetDefaultFilterValue(settingValue[1]);
            }

            return customFilterByParameterId;
        }

        /// <summary>
        /// Stays empty while "None" is selected, so no filter-by value is stored.
        /// </summary>
        private string GetDefaultCustomFilterParameterValues()
        {
            string value = string.Empty;
            if (this.ddlCustomFilterParameters.SelectedValue != "-1")
            {
                value = ArticleListSettingsHelper.GetDefaultFilterByCustomProperty(this.ddlCustomFilterParameters.SelectedValue, GetDefaultFilterValue());
            }
            return value;
        }

        /// <summary>
        /// Each '|' the user typed becomes "[spd]" before the value is combined with the parameter
        /// id. For example, "red|blue" is stored as "red[spd]blue", and SetDefaultFilterValue
        /// reverses the replacement on load.
        /// </summary>
        private string GetDefaultFilterValue()
        {
            string filterByCustomParameterValue = this.txtCustomParameterValue.Text.Trim();
            char escapeChar = '|';
            string escapeCharText = escapeChar.ToString();
            filterByCustomParameterValue = filterByCustomParameterValue.Replace(escapeCharText, "[spd]");            
            return filterByCustomParameterValue;
        }

        private void SetDefaultFilterValue(string value)
        {
            // "[spd]" refers to the special delimiter.
            string filterByCustomParameterValue = value;

            char escapeChar = '|';
            string escapeCharText = escapeChar.ToString();
            filterByCustomParameterValue = value.Replace("[spd]", escapeCharText);
            this.txtCustomParameterValue.Text = filterByCustomParameterValue;
        }        

        /// <summary>
        /// Applies the randomization lock at once and rebuilds the sorting lists.
        /// </summary>
        protected void chkRandomization_CheckedChanged(object sender, EventArgs e)
        {
            this.SetRandomizationProperties(this.chkRandomization.Checked);
            this.LoadArticleListSortingParameters();
        }

        /// <summary>
        /// Turning the video list off hides the video panels and also clears autoplay, the
        /// thumbnail option and the player id, so OnSave stores them cleared.
        /// </summary>
        protected void chkVideoList_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkVideoList.Checked)
            {
                dvShowVideoThumb.Visible = true;
                dvVideoPlayerId.Visible = true;
                playFirstVideo.Visible = true;
            }
            else
            {
                playFirstVideo.Visible = false;
                dvShowVideoThumb.Visible = false;
                dvVideoPlayerId.Visible = false;
                playAutoCheck.Checked = false;
                chkShowVideoThumbnail.Checked = false;
                txtVideoPlayerId.Text = string.Empty;
            }
        }

        /// <summary>
        /// Fills in today's date when the panel opens with an empty date. Turning the option off
        /// only hides the panel and keeps the date text.
        /// </summary>
        protected void chkUnpublishedList_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkUnpublishedList.Checked)
            {
                dvDatePublished.Visible = true;
                if (string.IsNullOrEmpty(this.txtDatePublished.Text))
                {
                    this.txtDatePublished.Text = DateTime.Today.ToShortDateString();    
                }
            }
            else
            {
                dvDatePublished.Visible = false;
            }
        }

        /// <summary>
        /// The relevancy distance and the sort order are mutually exclusive; only the relevancy
        /// sort value shows the distance.
        /// </summary>
        protected void ddlDefaultSort_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ddlDefaultSort.SelectedValue == _categoryRelevancySort)
            {
                this.liRelevancyDistance.Visible = true;
                this.ddlDefaultSortOrder.Visible = false;
            }
            else
            {
                this.liRelevancyDistance.Visible = false;
                this.ddlDefaultSortOrder.Visible = true;
            }
        }

        /// <summary>
        /// Resets the list to "Or" and "And". Only the exact text "And" selects And; empty, null or
        /// any other text, such as "and", selects Or.
        /// </summary>
        private void SetFilterTypes(RadioButtonList radioButtonList, string value)
        {
            radioButtonList.Items.Clear();
            string orType = "Or";
            string andType = "And";
            radioButtonList.Items.Add(new ListItem(orType, orType));
            radioButtonList.Items.Add(new ListItem(andType, andType));
            if (andType == value)
            {
                radioButtonList.SelectedValue = andType;
            }
            else
            {
                radioButtonList.SelectedValue = orType;
            }
        }

        /// <summary>
        /// Merges keys that share a display text into one item. The existing item is removed, the
        /// new key is appended to its value, and the item is re-added at the end. For example, keys
        /// "5" and "9" both labelled "Title" end up as a single item with value "5,9", placed last.
        /// </summary>
        private void AddToDropDownList(DropDownList dropDownList, NameValueCollection collection, string key)
        {
            ListItem listItem = dropDownList.Items.FindByText(collection[key]);

            if (listItem != null)
            {
                dropDownList.Items.Remove(listItem);
                listItem.Value = listItem.Value + ',' + key;
                dropDownList.Items.Add(listItem);
            }
            else
            {
                dropDownList.Items.Add(new ListItem(collection[key], key));
            }
        }

        /// <summary>
        /// Lists the module instances in "contentPane" after a "- None -" item with an empty value.
        /// A module with a title is labelled "Title | ModuleText"; one without is labelled with
        /// ModuleText alone.
        /// </summary>
        private void PopulateModules()
        {
            var uiModulesInPage = GetModulesInPage("contentPane");
            this.pageModuleList.Items.Add(new ListItem("- None -", string.Empty));

            foreach (var uiModuleInstance in uiModulesInPage)
            {
                string moduleText = uiModuleInstance.ModuleText;

                if (!string.IsNullOrEmpty(uiModuleInstance.Title))
                {
                    moduleText = string.Format("{0} | {1}", uiModuleInstance.Title, uiModuleInstance.ModuleText);
                }

                this.pageModuleList.Items.Add(new ListItem(moduleText, uiModuleInstance.ModuleInstanceId.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Binding raw enum values makes each item's text and value the member name, which the
        /// ProviderCondition load and save steps rely on.
        /// </summary>
        private void PopulateDependencyTypes()
        {
            this.providerConditionType.DataSource = Enum.GetValues(typeof(ModuleDependencyType));
            this.providerConditionType.DataBind();
        }

        /// <summary>
        /// Works like the category handler: an invariant integer id is resolved through the search
        /// category service. An unknown or non-numeric id raises an error, and a name that is
        /// already listed is skipped without a message.
        /// </summary>
        protected void btnAddManualSearchOptions_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtManualSearchOptions.Text.Trim()))
            {
                int searchOptionId;
                SearchOption searchOption = null;
                if (int.TryParse(this.txtManualSearchOptions.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out searchOptionId))
                {
                    searchOption = this._searchCategoryService.GetSearchOption(searchOptionId);
                }
                    
                if (searchOption == null)
                {
                    NotifyHelper.SetMessage("Please Select Valid Search Option ID", "error");
                }
                else if (!this.IsContainListItem(lstManualSearchOptions, searchOption.Name))
                {
                    this.lstManualSearchOptions.Items.Add(new ListItem(Server.HtmlDecode(searchOption.Name), searchOption.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
            this.txtManualSearchOptions.Text = string.Empty;
        }

        protected void btnRemoveManualSearchOptions_Click(object sender, EventArgs e)
        {
            if (this.lstManualSearchOptions.SelectedIndex != -1)
            {
                this.lstManualSearchOptions.Items.RemoveAt(this.lstManualSearchOptions.SelectedIndex);
            }
        }


        /// <summary>
        /// Matches by exact item Text. The author-setting rules use it with names from EnumHelper.
        /// </summary>
        private bool IsItemExists(string selectedText, ListBox destinationListBox)
        {
            bool isItemAdded = false;
            foreach (ListItem item in destinationListBox.Items)
            {
                if (item.Text == selectedText)
                {
                    isItemAdded = true;
                    break;
                }
            }
            return isItemAdded;
        }        
    }
}
