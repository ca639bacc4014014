/*
 * Lets an administrator run a category product search against Elasticsearch with hand-set scoring
 * inputs, then inspect the ranked all-product and featured-product hits, their timings and the
 * generated queries, or export them to an Excel workbook. Form fields such as category id, search
 * text, aspect, country, options, vendors, multipliers and paging are gathered into a
 * CategorySearchInformation and a CategorySearchFeaturedProductInformation. One of two search
 * paths then runs, chosen by the vendor compression checkbox. Both paths set _maxScore from the
 * top product hit, and that value drives the featured minimum score, the featured percentage
 * column and the score labels, so a search must run earlier in the same request than any
 * rendering. Results go either to grids, with page and in-page position recomputed to match the
 * chosen paging, or to three Syncfusion worksheets that are saved to a temporary folder and
 * streamed back as a download.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Elastic.Core.Data.CompositeEntities;
using VerticalPlatform.Elastic.Core.QueryBuilders.Document;
using EvlaRix.Helpers;
using Syncfusion.XlsIO;

namespace EvlaRix.ModuleAdmin.Search
{
    public partial class SearchSimulator : PageBase
    {
        /// <summary>
        /// ISO code of the country that is selected on first load and after a reset, and the
        /// fallback in GetSelectedCountry when the dropdown value is not an integer.
        /// </summary>
        private const string DefaultIsoCode = "US";
        /// <summary>
        /// Text of the placeholder aspect entry that ClearSearchAspects puts first in the aspect
        /// dropdown, paired with the value "-1".
        /// </summary>
        private const string DefaultSearchAspect = "Keywords";
        /// <summary>
        /// Service instances are created once per page instance through the factory and shared by
        /// all handlers and helpers of that request.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private ElasticsearchService _elasticSearchService = ServiceFactory.CreateService<ElasticsearchService>();
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
        private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

        /// <summary>
        /// Highest product score from the most recent search in this request. A new page instance
        /// starts it at 0, and it stays 0 when no search has set it. The featured threshold, the
        /// featured percentage column and the score labels all read it, so the search methods must
        /// run before those are computed.
        /// </summary>
        private double _maxScore;

        /// <summary>
        /// Tells PageBase that this page belongs to the Admin subsystem and performs a list-view
        /// operation.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Admin;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.ListView;
            }
        }

        /// <summary>
        /// Parses the category id text box on every read. Text that does not parse as an integer,
        /// including an empty box, yields 0, and that 0 is then passed to every category and aspect
        /// lookup.
        /// </summary>
        private int CategoryId
        {
            get
            {
                int outValue;
                var categoryId = 0;
                if (int.TryParse(txtCategoryId.Text.Trim(), out outValue))
                {
                    categoryId = outValue;
                }

                return categoryId;
            }
        }
        /// <summary>
        /// Only the first GET fills the countries and resets the aspect list, title, tabs and
        /// parameter panels. Postbacks skip this so user input held in the controls is not
        /// overwritten.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                LoadCountries();
                ClearSearchAspects();
                RenderTitle(null);
                ShowHideTabs(false);
                ShowHideParameters();
            }
        }

        /// <summary>
        /// Adds every country as a dropdown item whose value is the invariant-culture id string,
        /// the same format GetSelectedCountry parses back.
        /// </summary>
        private void LoadCountries()
        {
            var countries = _locationService.GetCountries();
            foreach (var country in countries)
            {
                ddlCountry.Items.Add(new ListItem(country.Name, country.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // The selected value must match an item added above. The lookup result is dereferenced
            // directly, so a missing default country would throw here.
            var defaultCountry = _locationService.GetCountryByIsoCode(DefaultIsoCode);
            ddlCountry.SelectedValue = defaultCountry.Id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Leaves only the placeholder aspect with value "-1". Any aspects loaded for an earlier
        /// category are dropped.
        /// </summary>
        private void ClearSearchAspects()
        {
            ddlSearchAspect.Items.Clear();
            ddlSearchAspect.Items.Add(new ListItem(DefaultSearchAspect, "-1"));
        }

        /// <summary>
        /// Loads the aspects of the current category id into the dropdown and copies each stored
        /// category parameter into its input box. A parameter that does not exist leaves its box
        /// with whatever it already holds, so values from a previous category can remain.
        /// </summary>
        protected void btnCategoryParameters_Click(object sender, EventArgs e)
        {
            ClearSearchAspects();
            var searchAspects = _searchCategoryService.GetSearchAspectsByCategoryId(CategoryId);
            foreach (var searchAspect in searchAspects)
            {
                ddlSearchAspect.Items.Add(new ListItem(searchAspect.AspectName, searchAspect.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // Each GetCategoryParameter call is a separate service lookup keyed by category id and
            // parameter type. The raw ParameterValue text is copied as is and parsed only later,
            // when a search is built.
            var completenessMultiplierParameter = _categoryService.GetCategoryParameter(CategoryId, ParameterType.CompletenessMultiplier);
            if (completenessMultiplierParameter != null)
            {
                txtCompletenessMultiplier.Text = completenessMultiplierParameter.ParameterValue;
            }

            var businessValueMultiplierParameter = _categoryService.GetCategoryParameter(CategoryId, ParameterType.BusinessValueMultiplier);
            if (businessValueMultiplierParameter != null)
            {
                txtBusinessValueMultiplier.Text = businessValueMultiplierParameter.ParameterValue;
            }

            var featuredThresholdParameter = _categoryService.GetCategoryParameter(CategoryId, ParameterType.FeaturedThreshold);
            if (featuredThresholdParameter != null)
            {
                txtFeaturedThreshold.Text = featuredThresholdParameter.ParameterValue;
            }

            var enableVendorCompressionParameter = _categoryService.GetCategoryParameter(CategoryId, ParameterType.EnableVendorCompression);
            if (enableVendorCompressionParameter != null)
            {
                // bool.Parse accepts "True" or "False" in any letter case and throws on any other
                // text. No catch is around it, so an exception here leaves the handler.
                enableVendorCompressionCheckBox.Checked = bool.Parse(enableVendorCompressionParameter.ParameterValue);
            }

            var productsPerVendorParameter = _categoryService.GetCategoryParameter(CategoryId, ParameterType.ProductsPerVendor);
            if (productsPerVendorParameter != null)
            {
                // The ProductsPerVendor parameter is written into the vendors-per-page box, which
                // the compressed search later multiplies by the page count to get how many vendors
                // to fetch.
                vendorsPerPageTextBox.Text = productsPerVendorParameter.ParameterValue;
            }

            var fromPageParameter = _categoryService.GetCategoryParameter(CategoryId, ParameterType.PagesToBeDeferred);
            var pagesParameter = _categoryService.GetCategoryParameter(CategoryId, ParameterType.PagesToBeCompressed);

            // The vendor page count is shown only when both parameters exist and both parse. It is
            // their sum: deferred 2 plus compressed 3 gives 5.
            if (fromPageParameter != null && pagesParameter != null)
            {
                int fromPage, toPage;
                if (int.TryParse(fromPageParameter.ParameterValue, out fromPage) && int.TryParse(pagesParameter.ParameterValue, out toPage))
                {
                    numberOfVendorPages.Text = (fromPage + toPage).ToString(CultureInfo.InvariantCulture);
                }
            }

            // Called again because the compression checkbox may have just been set from the
            // category parameter above.
            ShowHideParameters();
        }

        /// <summary>
        /// Switches between the compressed and non-compressed parameter panels to match the new
        /// checkbox state.
        /// </summary>
        protected void enableVendorCompressionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ShowHideParameters();
        }

        /// <summary>
        /// Resolves the typed vendor id through the product service and adds it to the list box
        /// with the vendor name as text and the id as value. Unknown ids, ids already listed and
        /// non-numeric input add nothing and produce an error notice instead.
        /// </summary>
        protected void btnAddVendor_Click(object sender, EventArgs e)
        {
            var message = new StringBuilder();
            int outValue;
            if (int.TryParse(txtVendorId.Text.Trim(), out outValue))
            {
                var vendor = _productService.GetVendor(outValue);
                if (null == vendor)
                {
                    message.Append("Invalid vendor. ");
                }
                else if (null != lbVendors.Items.FindByValue(vendor.Id.ToString(CultureInfo.InvariantCulture)))
                {
                    message.Append("Selected vendor is already added. ");
                }
                else
                {
                    lbVendors.Items.Add(new ListItem(vendor.Name, vendor.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
            else
            {
                message.Append("Please select a vendor. ");
            }

            // Collected message text is shown only when some branch appended to it. A successful
            // add stays silent.
            if (!string.IsNullOrEmpty(message.ToString()))
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
        }

        /// <summary>
        /// Removes only the currently selected entry. With no selection, SelectedIndex is -1 and an
        /// error notice is shown instead.
        /// </summary>
        protected void btnRemoveVendor_Click(object sender, EventArgs e)
        {
            var message = new StringBuilder();
            if (lbVendors.SelectedIndex >= 0)
            {
                lbVendors.Items.RemoveAt(lbVendors.SelectedIndex);
            }
            else
            {
                message.Append("Please select a vendor. ");
            }

            if (!string.IsNullOrEmpty(message.ToString()))
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
        }

        /// <summary>
        /// Same flow as btnAddVendor_Click, but for search options looked up through the search
        /// category service, stored in lbOptions by option id.
        /// </summary>
        protected void btnAddOption_Click(object sender, EventArgs e)
        {
            var message = new StringBuilder();
            int outValue;
            if (int.TryParse(txtSearchOptionId.Text.Trim(), out outValue))
            {
                var searchOption = _searchCategoryService.GetSearchOption(outValue);
                if (null == searchOption)
                {
                    message.Append("Invalid search option. ");
                }
                else if (null != lbOptions.Items.FindByValue(searchOption.Id.ToString(CultureInfo.InvariantCulture)))
                {
                    message.Append("Selected search option is already added. ");
                }
                else
                {
                    lbOptions.Items.Add(new ListItem(searchOption.Name, searchOption.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }
            else
            {
                message.Append("Please select a search option. ");
            }

            if (!string.IsNullOrEmpty(message.ToString()))
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
        }

        /// <summary>
        /// Removes the selected search option, or reports that none is selected.
        /// </summary>
        protected void btnRemoveOption_Click(object sender, EventArgs e)
        {
            var message = new StringBuilder();
            if (lbOptions.SelectedIndex >= 0)
            {
                lbOptions.Items.RemoveAt(lbOptions.SelectedIndex);
            }
            else
            {
                message.Append("Please select a search option. ");
            }

            if (!string.IsNullOrEmpty(message.ToString()))
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
        }

        /// <summary>
        /// Builds both search info objects from the form, runs the search path chosen by the
        /// compression checkbox, and renders the result into the tabs.
        /// </summary>
        protected void btnCategorySearch_Click(object sender, EventArgs e)
        {
            try
            {
                var basicInfo = GetDefaultCategorySearchInfo();
                var featuredInfo = GetDefaultCategorySearchFeaturedInfo();

                AdminCategorySearchInformation result;

                // The compressed path reads the vendor paging boxes, and the non-compressed path
                // reads the page and results-per-page boxes. Each uses only its own set of inputs.
                if (enableVendorCompressionCheckBox.Checked)
                {
                    result = SearchVendorCompressedProducts(basicInfo, featuredInfo);
                }
                else
                {
                    result = SearchNonVendorCompressedProducts(basicInfo, featuredInfo);
                }

                // Rendering happens only after a search succeeds, and each render step reads the
                // same result. RenderInformation also reads _maxScore, which the search set
                // moments earlier.
                ShowHideTabs(true);
                RenderTitle(basicInfo);
                RenderInformation(result, basicInfo);
                RenderPerformanceInfo(result);
                RenderQueryInfo(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                NotifyHelper.SetMessage("Error in retrieving results from Elastic Search.", "error");
            }
        }

        /// <summary>
        /// download button click handler
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void downloadButton_Click(object sender, EventArgs e)
        {
            //Get input data from page
            AdminCategorySearchInformation searchInformation = null;
            // Both info objects are built before the try, so a failure while reading the form or
            // loading the category is not caught by this handler.
            CategorySearchInformation basicInfo = GetDefaultCategorySearchInfo();
            CategorySearchFeaturedProductInformation featuredInfo = GetDefaultCategorySearchFeaturedInfo();
            try
            {
                // perform searching
                if (enableVendorCompressionCheckBox.Checked)
                {
                    searchInformation = SearchVendorCompressedProducts(basicInfo, featuredInfo);
                }
                else
                {
                    searchInformation = SearchNonVendorCompressedProducts(basicInfo, featuredInfo);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                NotifyHelper.SetMessage("Error in retrieving results from Elastic Search.", "error");
            }

            // The workbook is produced only when the search returned a result. After a caught
            // failure the notice is shown and the page renders normally.
            if (searchInformation != null)
            {
                //Create excel file
                CreateExcelFile(basicInfo, searchInformation);
            }
        }

        /// <summary>
        /// Get basic category search info collection for search
        /// </summary>
        /// <returns> Basic Search Collection</returns>
        private CategorySearchInformation GetDefaultCategorySearchInfo()
        {
            // Collects every search input for the all-products query. From starts at 0, sorting is
            // fixed to relevancy ascending, and the index is the current site's code. Size is left
            // for the search paths to set.
            var basicInfo = new CategorySearchInformation();
            basicInfo.Category = _categoryService.GetCategory(CategoryId);
            basicInfo.CompletenessMultiplier = GetCompletenessMultiplier();
            basicInfo.BusinessValueMultiplier = GetBusinessValueMultiplier();
            basicInfo.Country = GetSelectedCountry();
            basicInfo.From = 0;
            basicInfo.IncludeTotalProductData = true;
            basicInfo.Index = AdminContext.Current.Site.Code;
            basicInfo.RetrieveUniqueVendors = true;
            // GetSearchOptions and GetSearchAspectContents make service calls on every invocation,
            // and GetDefaultCategorySearchFeaturedInfo calls them again, so the same data is
            // fetched twice per search.
            basicInfo.SearchOptions.AddRange(GetSearchOptions());
            basicInfo.SearchText = txtSearchText.Text.Trim();
            basicInfo.SortBy = "Relevancy";
            basicInfo.SortBySearchEnabledSpec = false;
            basicInfo.SortOrder = "asc";
            basicInfo.SortSpecTypeId = 0;
            basicInfo.AspectContents.AddRange(GetSearchAspectContents());
            basicInfo.Debug = true;
            basicInfo.EnableShowInMatrixFilter = true;

            return basicInfo;
        }

        /// <summary>
        /// Get featured product category search info collection for search
        /// </summary>
        /// <returns>Featured Search Collection</returns>
        private CategorySearchFeaturedProductInformation GetDefaultCategorySearchFeaturedInfo()
        {
            // Mirrors the basic info for the featured query but carries no paging, sort or
            // unique-vendor settings. Size and MinScore are set later by the search path.
            var featuredInfo = new CategorySearchFeaturedProductInformation();
            featuredInfo.Category = _categoryService.GetCategory(CategoryId);
            featuredInfo.CompletenessMultiplier = GetCompletenessMultiplier();
            featuredInfo.BusinessValueMultiplier = GetBusinessValueMultiplier();
            featuredInfo.Country = GetSelectedCountry();
            featuredInfo.Index = AdminContext.Current.Site.Code;
            featuredInfo.SearchOptions.AddRange(GetSearchOptions());
            featuredInfo.SearchText = txtSearchText.Text.Trim();
            featuredInfo.AspectContents.AddRange(GetSearchAspectContents());
            featuredInfo.Debug = true;
            featuredInfo.EnableShowInMatrixFilter = true;

            return featuredInfo;
        }

        /// <summary>
        /// Performs vendor compressed search
        /// </summary>
        /// <param name="basicInfo">basic search collection</param>
        /// <param name="featuredInfo">featured search collection</param>
        /// <returns>search result</returns>
        private AdminCategorySearchInformation SearchVendorCompressedProducts(
            CategorySearchInformation basicInfo,
            CategorySearchFeaturedProductInformation featuredInfo)
        {
            // Convert.ToInt32 throws on empty or non-numeric text, so all three vendor paging
            // boxes must hold integers for this path to run.
            var vendorsPerPage = Convert.ToInt32(vendorsPerPageTextBox.Text, CultureInfo.InvariantCulture);
            var numberOfPages = Convert.ToInt32(numberOfVendorPages.Text, CultureInfo.InvariantCulture);
            // The number of distinct vendors to request: 30 vendors per page times 5 pages asks
            // for 150 vendors.
            var totalVendorCount = vendorsPerPage * numberOfPages;
            var productLevel = Convert.ToInt32(productsPerVendorTextBox.Text, CultureInfo.InvariantCulture);
            // In this mode, product totals and unique-vendor retrieval are turned off. Size
            // becomes the number of products to take per vendor, not a page size.
            basicInfo.IncludeTotalProductData = false;
            basicInfo.RetrieveUniqueVendors = false;
            basicInfo.Size = productLevel;
            // The featured query takes one product per featured vendor.
            featuredInfo.Size = 1;

            var vendorIds = new List<int>();
            // The vendor ids come from the term of each bucket in the Vendors aggregation, in
            // bucket order, and that order decides which vendors' products are then fetched.
            var vendorList = _elasticSearchService.SearchCompressedVendors(basicInfo, totalVendorCount);
            foreach (var item in vendorList.Aggregations.Vendors.Buckets)
            {
                vendorIds.Add(item.Term);
            }

            var result = new AdminCategorySearchInformation();
            // Products are fetched only when at least one vendor bucket came back. Otherwise the
            // result stays an empty AdminCategorySearchInformation and _maxScore and MinScore are
            // not assigned here.
            if (vendorIds.Count > 0)
            {
                basicInfo.From = 0;
                basicInfo.Size = productLevel;
                result = _elasticSearchService.GetAdminVendorCompressedCategorySearchInfo(basicInfo, result, vendorIds);
                // The first hit's score is taken as the maximum, so the top product's score sets
                // the scale for the featured threshold and percentages.
                _maxScore = result.AllProductResults.Hits.Hits[0].Score;
                // Must follow the _maxScore assignment, because the limit is a percentage of it.
                featuredInfo.MinScore = GetFeaturedItemRelevanceyScoreLimit();
            }

            // Featured vendors are requested even when no regular vendors were found, using the
            // same vendor count.
            var featuredVendorList = _elasticSearchService.SearchFeaturedCompressedVendors(featuredInfo, totalVendorCount);
            // The id list is reused for the featured vendors, so the regular vendor ids are
            // discarded first.
            vendorIds.Clear();
            foreach (var item in featuredVendorList)
            {
                vendorIds.Add(item.Term);
            }

            if (vendorIds.Count > 0)
            {
                // The featured call receives the result built so far and returns it with the
                // featured data added, so the all-products data is kept.
                result = _elasticSearchService.GetAdminVendorCompressedCategorySearchFeaturedInfo(featuredInfo, result, vendorIds);
            }

            return result;
        }

        /// <summary>
        /// performs non vendor compressed search
        /// </summary>
        /// <param name="basicInfo">basic search collection</param>
        /// <param name="featuredInfo">featured search collection</param>
        /// <returns>search result</returns>
        private AdminCategorySearchInformation SearchNonVendorCompressedProducts(
            CategorySearchInformation basicInfo,
            CategorySearchFeaturedProductInformation featuredInfo)
        {
            // Both paging boxes must hold integers, or Convert.ToInt32 throws.
            var numberOfPages = Convert.ToInt32(txtNumberOfPages.Text, CultureInfo.InvariantCulture);
            var resultsPerPage = Convert.ToInt32(txtResultsPerPage.Text, CultureInfo.InvariantCulture);
            // The whole simulated result set is fetched in one query: 5 pages of 30 results gives
            // a Size of 150 for both the basic and the featured search.
            var totalResultsCount = numberOfPages * resultsPerPage;
            basicInfo.Size = totalResultsCount;
            featuredInfo.Size = totalResultsCount;
            // Vendor ids from the list box become a comma-separated filter on both queries.
            // GetVendors is called once per query, so each vendor is looked up twice.
            basicInfo.FilterVendorIds = StringHelper.GetCommaSeparatedString(GetVendors(), x => x.Id);
            featuredInfo.FilterVendorIds = StringHelper.GetCommaSeparatedString(GetVendors(), x => x.Id);

            var result = new AdminCategorySearchInformation();
            result = _elasticSearchService.GetAdminCategorySearchInfo(basicInfo, result);
            // With no hits, _maxScore keeps its earlier value, which is 0 on a fresh page
            // instance. The featured minimum score and percentages then use that value.
            if (result.AllProductResults.Hits.Hits.Any())
            {
                _maxScore = result.AllProductResults.Hits.Hits[0].Score;
            }
            // Assigned whether or not hits came back, and must come after _maxScore is set so the
            // threshold is a percentage of the current top score.
            featuredInfo.MinScore = GetFeaturedItemRelevanceyScoreLimit();
            // Adds the featured results to the same result object returned by the all-products
            // call.
            result = _elasticSearchService.GetAdminCategorySearchFeaturedInfo(featuredInfo, result);
            return result;
        }

        /// <summary>
        /// Restores every input to its initial default, clears the vendor and option lists,
        /// reselects the default country, and hides the result tabs.
        /// </summary>
        protected void btnResetDetails_Click(object sender, EventArgs e)
        {
            txtCategoryId.Text = string.Empty;
            txtSearchText.Text = string.Empty;
            ClearSearchAspects();
            txtNumberOfPages.Text = "5";
            txtResultsPerPage.Text = "30";
            txtCompletenessMultiplier.Text = "100";
            txtBusinessValueMultiplier.Text = "100";
            txtFeaturedThreshold.Text = "50";
            txtNumberOfPages.Text = "5";
            txtResultsPerPage.Text = "30";
            productsPerVendorTextBox.Text = "5";
            numberOfVendorPages.Text = "5";
            vendorsPerPageTextBox.Text = "30";
            lbVendors.Items.Clear();
            lbOptions.Items.Clear();

            // Dereferences the lookup directly, as LoadCountries does, so the default country must
            // exist.
            var country = _locationService.GetCountryByIsoCode(DefaultIsoCode);
            ddlCountry.SelectedValue = country.Id.ToString(CultureInfo.InvariantCulture);
            ShowHideTabs(false);
            RenderTitle(null);
        }

        /// <summary>
        /// Gets the completeness multiplier.
        /// </summary>
        /// <returns>multiplier</returns>
        private double GetCompletenessMultiplier()
        {
            // Reads a whole-number percentage and turns it into a factor: "150" gives 1.5 and
            // "100" gives 1.0. Text that is not an integer, such as "1.5" or an empty box, falls
            // back to 1.
            double multiplier = 1;
            int inputValue;
            if (int.TryParse(txtCompletenessMultiplier.Text.Trim(), out inputValue))
            {
                multiplier = inputValue / 100.0;
            }

            return multiplier;
        }

        /// <summary>
        /// Gets the business value multiplier.
        /// </summary>
        /// <returns>multiplier</returns>
        private double GetBusinessValueMultiplier()
        {
            // Same conversion as GetCompletenessMultiplier: "80" gives 0.8, and non-integer text
            // gives 1.
            double multiplier = 1;
            int inputValue;
            if (int.TryParse(txtBusinessValueMultiplier.Text.Trim(), out inputValue))
            {
                multiplier = inputValue / 100.0;
            }

            return multiplier;
        }

        /// <summary>
        /// Turns the featured threshold percentage into an absolute minimum score based on
        /// _maxScore. With a top score of 8 and a threshold of "50", featured hits need a score of
        /// at least 4. Unparseable text gives 0.
        /// </summary>
        private double GetFeaturedItemRelevanceyScoreLimit()
        {
            double featuredItemRelevancyScore = 0;
            double featuredItemRelevancyPercentage = 0;

            // double.TryParse here uses the current culture, so the accepted decimal separator
            // follows the request culture.
            if (double.TryParse(txtFeaturedThreshold.Text, out featuredItemRelevancyPercentage))
            {
                featuredItemRelevancyScore = _maxScore * (featuredItemRelevancyPercentage / 100);
            }

            return featuredItemRelevancyScore;
        }

        /// <summary>
        /// Falls back to the default country only when the dropdown value is not an integer.
        /// Otherwise the id is looked up and the result is returned as is.
        /// </summary>
        private Country GetSelectedCountry()
        {
            var country = _locationService.GetCountryByIsoCode(DefaultIsoCode);
            int id;
            if (int.TryParse(ddlCountry.SelectedValue, out id))
            {
                country = _locationService.GetCountry(id);
            }
            return country;
        }

        /// <summary>
        /// A null info gives the plain page title. Otherwise the title names the category, plus the
        /// search text when there is any.
        /// </summary>
        private void RenderTitle(CategorySearchInformation info)
        {
            var title = "Search Simulator";
            if (null != info)
            {
                if (string.IsNullOrEmpty(info.SearchText))
                {
                    title = string.Concat("Search results within '", info.Category.Name, "'");
                }
                else
                {
                    title = string.Concat("Search results for '", info.SearchText, "' within '", info.Category.Name, "'");
                }
            }
            lblMessage.Text = title;
        }

        /// <summary>
        /// Pairs every hit with a page number and a position within that page, matching how the
        /// simulated paging would lay the results out, then binds both grids and fills the score
        /// explanation labels.
        /// </summary>
        private void RenderInformation(AdminCategorySearchInformation result, CategorySearchInformation info)
        {
            var allProducts = new List<Tuple<double, int, CategoryProductHitDocument>>();
            var featuredProducts = new List<Tuple<double, int, CategoryProductHitDocument>>();

            // Each result set is processed only when present. A missing set binds an empty list,
            // and the grid then shows no rows.
            if (null != result.AllProductResults)
            {
                var count = 1;
                var index = 0;
                var vendorId = 0;
                double page = 0;
                var inPageIndex = 0;

                foreach (var item in result.AllProductResults.Hits.Hits)
                {
                    // The checkbox is read on every hit, so the numbering mode follows the
                    // checkbox state at the time of rendering.
                    if (enableVendorCompressionCheckBox.Checked)
                    {
                        var vendorsPerPage = Convert.ToInt32(vendorsPerPageTextBox.Text, CultureInfo.InvariantCulture);
                        // A new vendor is counted whenever ManufacturerId differs from the
                        // previous hit's, so the numbering assumes each vendor's products arrive
                        // next to each other.
                        if (item.Fields.ManufacturerId != vendorId)
                        {
                            vendorId = item.Fields.ManufacturerId;
                            index++;
                            // Every vendorsPerPage-th vendor starts a new page and resets the
                            // position. With 2 vendors per page and hits from vendors A, A, B, C:
                            // A gets page 1, positions 1 and 2; B gets page 1, position 3; C
                            // starts page 2 at position 1.
                            if (((index - 1) % vendorsPerPage) == 0)
                            {
                                inPageIndex = 0;
                                page++;
                            }
                        }

                        inPageIndex++;
                    }
                    else
                    {
                        // Plain paging by the 1-based hit count. With 30 results per page, hit 31
                        // gives page floor(30/30)+1 = 2 and position (30 mod 30)+1 = 1, and hit 30
                        // gives page 1, position 30.
                        var resultsPerPage = Convert.ToInt32(txtResultsPerPage.Text, CultureInfo.InvariantCulture);
                        page = Math.Floor((count - 1) / (double)(resultsPerPage)) + 1;
                        int remainder;
                        Math.DivRem((count - 1), resultsPerPage, out remainder);
                        inPageIndex = remainder + 1;
                    }

                    count++;
                    // Each tuple holds page, in-page position and the hit, in that order. The
                    // RowDataBound handlers read them back as Item1, Item2 and Item3.
                    allProducts.Add(Tuple.Create(page, inPageIndex, item));
                }
            }

            // Same numbering as the all-products loop, applied to featured hits with its own
            // counters.
            if (null != result.FeaturedProductsResults)
            {
                var count = 1;
                var index = 0;
                var vendorId = 0;
                double page = 0;
                var inPageIndex = 0;
                foreach (var item in result.FeaturedProductsResults.Hits.Hits)
                {
                    if (enableVendorCompressionCheckBox.Checked)
                    {
                        var vendorsPerPage = Convert.ToInt32(vendorsPerPageTextBox.Text, CultureInfo.InvariantCulture);
                        if (item.Fields.ManufacturerId != vendorId)
                        {
                            vendorId = item.Fields.ManufacturerId;
                            index++;
                            if (((index - 1) % vendorsPerPage) == 0)
                            {
                                inPageIndex = 0;
                                page++;
                            }
                        }

                        inPageIndex++;
                    }
                    else
                    {
                        var resultsPerPage = Convert.ToInt32(txtResultsPerPage.Text, CultureInfo.InvariantCulture);
                        page = Math.Floor((count - 1) / (double)(resultsPerPage)) + 1;
                        int remainder;
                        Math.DivRem((count - 1), resultsPerPage, out remainder);
                        inPageIndex = remainder + 1;
                    }

                    count++;
                    featuredProducts.Add(Tuple.Create(page, inPageIndex, item));
                }
            }
            // DataBind raises RowDataBound for each row, so the row handlers run here, while
            // _maxScore still holds this search's value.
            gvAllResultsList.DataSource = allProducts;
            gvAllResultsList.DataBind();
            gvFeaturedResultsList.DataSource = featuredProducts;
            gvFeaturedResultsList.DataBind();

            // Shows the final score formula with the current multipliers filled in. The row
            // handlers reverse the same formula to show the natural score.
            lblAllESScoreCalculation.Text = "Score + (Score * Rank Weight) + (0.01 * Score * Completeness * " + info.CompletenessMultiplier + ") + (0.01 * Score * Business Value * " + info.BusinessValueMultiplier + ")";
            lblFeaturedESScoreCalculation.Text = "Score + (Score * Rank Weight) + (0.01 * Score * Completeness * " + info.CompletenessMultiplier + ") + (0.01 * Score * Business Value * " + info.BusinessValueMultiplier + ")";
            // The top score used as the base for the featured threshold and percentages.
            lblFeaturedNonFeaturedScore.Text = _maxScore.ToString(CultureInfo.InvariantCulture);
            // Shows the featured percentage formula with the current top score filled in.
            lblFeaturedPercentageRelevancyCalculation.Text = "( ES Score / " + _maxScore.ToString(CultureInfo.InvariantCulture) + " ) * 100";
        }

        /// <summary>
        /// Clamps negative retrieval times to 0, stores their sum in result.TotalTime, and writes
        /// each time to its label.
        /// </summary>
        private void RenderPerformanceInfo(AdminCategorySearchInformation result)
        {
            if (result.AllProductsRetrievalTime < 0)
            {
                result.AllProductsRetrievalTime = 0;
            }

            if (result.FeaturedProductsRetrievalTime < 0)
            {
                result.FeaturedProductsRetrievalTime = 0;
            }

            // The total includes the retrieval times only after clamping, so a negative timing
            // cannot lower the total.
            result.TotalTime = result.AllProductsElasticSearchTime + result.AllProductsDecodingTime +
                result.AllProductsRetrievalTime + result.FeaturedProductsElasticSearchTime +
                result.FeaturedProductsDecodingTime + result.FeaturedProductsRetrievalTime;

            lblAllElastic.Text = result.AllProductsElasticSearchTime.ToString(CultureInfo.InvariantCulture);
            lblAllDecode.Text = result.AllProductsDecodingTime.ToString(CultureInfo.InvariantCulture);
            lblAllRetrieval.Text = result.AllProductsRetrievalTime.ToString(CultureInfo.InvariantCulture);

            lblFeaturedElastic.Text = result.FeaturedProductsElasticSearchTime.ToString(CultureInfo.InvariantCulture);
            lblFeaturedDecode.Text = result.FeaturedProductsDecodingTime.ToString(CultureInfo.InvariantCulture);
            lblFeaturedRetrieval.Text = result.FeaturedProductsRetrievalTime.ToString(CultureInfo.InvariantCulture);

            lblStatsTotal.Text = result.TotalTime.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shows the query text that the search service returned for each of the two searches.
        /// </summary>
        private void RenderQueryInfo(AdminCategorySearchInformation result)
        {
            txtAllProductsQuery.Text = result.AllProductsSearchQuery;
            txtFeaturedProductsQuery.Text = result.FeaturedProductsSearchQuery;
        }

        /// <summary>
        /// Fills one all-products grid row. Header and footer rows carry no data item, so the cast
        /// yields null and they are skipped. Each FindControl id must match a label in the grid
        /// template, or the label is null.
        /// </summary>
        protected void gvAllResultsList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var result = e.Row.DataItem as Tuple<double, int, CategoryProductHitDocument>;
            if (result != null)
            {
                var item = result.Item3;
                var page = e.Row.FindControl("ltlAllPage") as Label;
                page.Text = result.Item1.ToString(CultureInfo.CurrentCulture);
                var index = e.Row.FindControl("ltlAllIndex") as Label;
                index.Text = result.Item2.ToString(CultureInfo.CurrentCulture);
                var id = e.Row.FindControl("ltlAllId") as Label;
                id.Text = item.Fields.ContentId.ToString(CultureInfo.CurrentCulture);
                var name = e.Row.FindControl("ltlAllName") as Label;
                name.Text = item.Fields.Name;
                var catalog = e.Row.FindControl("ltlAllCatalog") as Label;
                catalog.Text = item.Fields.Catalog;
                var completeness = e.Row.FindControl("ltlAllCompleteness") as Label;
                completeness.Text = item.Fields.Completeness.ToString(CultureInfo.CurrentCulture);
                var business = e.Row.FindControl("ltlAllBusinessValue") as Label;
                business.Text = item.Fields.BusinessValue.ToString(CultureInfo.CurrentCulture);
                var rank = e.Row.FindControl("ltlAllRank") as Label;
                // The numeric rank is cast to the Rank enum and shown through EnumHelper.GetRank.
                rank.Text = EnumHelper.GetRank((Rank)item.Fields.Rank);
                var rankWeight = e.Row.FindControl("ltlAllRankWeight") as Label;
                rankWeight.Text = item.Fields.RankWeight.ToString();
                var searchRank = e.Row.FindControl("ltlAllSearchRank") as Label;
                searchRank.Text = item.Fields.SearchRank.ToString(CultureInfo.CurrentCulture);
                var vendors = e.Row.FindControl("ltlAllVendors") as Label;
                vendors.Text = GetVendorNames(item.Fields.Vendors);
                var naturalScore = e.Row.FindControl("ltlAllNaturalScore") as Label;
                // Reverses the final score formula by dividing out 1 + RankWeight +
                // 0.01·multiplier·Completeness + 0.01·multiplier·BusinessValue. Score 12, rank
                // weight 0.5, completeness 50 at multiplier 1 and business value 0 give 12 / (1 +
                // 0.5 + 0.5) = 6.
                var natScore = item.Score / (1 + item.Fields.RankWeight + 0.01 * GetCompletenessMultiplier() * item.Fields.Completeness + 0.01 * GetBusinessValueMultiplier() * item.Fields.BusinessValue);
                naturalScore.Text = decimal.Round((decimal)natScore, 6).ToString();
                var score = e.Row.FindControl("ltlAllScore") as Label;
                score.Text = item.Score.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Fills one featured grid row with the same fields as the all-products row, without the
        /// rank name and with an extra percentage column.
        /// </summary>
        protected void gvFeaturedResultsList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var result = e.Row.DataItem as Tuple<double, int, CategoryProductHitDocument>;
            if (result != null)
            {
                var item = result.Item3;
                var page = e.Row.FindControl("ltlFeaturedPage") as Label;
                page.Text = result.Item1.ToString(CultureInfo.CurrentCulture);
                var index = e.Row.FindControl("ltlFeaturedIndex") as Label;
                index.Text = result.Item2.ToString(CultureInfo.CurrentCulture);
                var id = e.Row.FindControl("ltlFeaturedId") as Label;
                id.Text = item.Fields.ContentId.ToString(CultureInfo.CurrentCulture);
                var name = e.Row.FindControl("ltlFeaturedName") as Label;
                name.Text = item.Fields.Name;
                var catalog = e.Row.FindControl("ltlFeaturedCatalog") as Label;
                catalog.Text = item.Fields.Catalog;
                var completeness = e.Row.FindControl("ltlFeaturedCompleteness") as Label;
                completeness.Text = item.Fields.Completeness.ToString(CultureInfo.CurrentCulture);
                var business = e.Row.FindControl("ltlFeaturedBusinessValue") as Label;
                business.Text = item.Fields.BusinessValue.ToString(CultureInfo.CurrentCulture);
                var rankWeight = e.Row.FindControl("ltlFeaturedRankWeight") as Label;
                rankWeight.Text = item.Fields.RankWeight.ToString(CultureInfo.CurrentCulture);
                var searchRank = e.Row.FindControl("ltlFeaturedSearchRank") as Label;
                searchRank.Text = item.Fields.SearchRank.ToString(CultureInfo.CurrentCulture);
                var vendors = e.Row.FindControl("ltlFeaturedVendors") as Label;
                vendors.Text = GetVendorNames(item.Fields.Vendors);
                var naturalScore = e.Row.FindControl("ltlFeaturedNaturalScore") as Label;
                var natScore = item.Score / (1 + item.Fields.RankWeight + 0.01 * GetCompletenessMultiplier() * item.Fields.Completeness + 0.01 * GetBusinessValueMultiplier() * item.Fields.BusinessValue);
                naturalScore.Text = decimal.Round((decimal)natScore, 6).ToString();
                var score = e.Row.FindControl("ltlFeaturedScore") as Label;
                score.Text = item.Score.ToString(CultureInfo.CurrentCulture);
                var percentage = e.Row.FindControl("ltlFeaturedPercentage") as Label;
                // Percentage relevancy is the hit score relative to _maxScore from this request's
                // search.
                percentage.Text = GetFeaturedPercentage(item.Score).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Joins vendor names with commas by appending a comma after each name and then cutting
        /// from the last comma onward. Names A and B give "A,B,", which becomes "A,B". An empty
        /// list gives an empty string.
        /// </summary>
        private string GetVendorNames(List<ProductVendorDocument> vendors)
        {
            var vendorNames = string.Empty;
            foreach (var vendor in vendors)
            {
                vendorNames = vendorNames + vendor.Name + ",";
            }

            if (!string.IsNullOrEmpty(vendorNames))
            {
                vendorNames = vendorNames.Remove(vendorNames.LastIndexOf(",", StringComparison.OrdinalIgnoreCase));
            }

            return vendorNames;
        }

        /// <summary>
        /// Expresses a score as a percentage of _maxScore, rounded to two decimals. Score 4.5
        /// against a top score of 6 gives 75.
        /// </summary>
        private double GetFeaturedPercentage(double score)
        {
            double featuredPercentage = (score * 100) / _maxScore;
            return Math.Round(featuredPercentage, 2);
        }

        /// <summary>
        /// Rebuilds vendor entities from the list box ids with one GetVendor call per entry. The
        /// returned collection keeps list box order.
        /// </summary>
        private VendorCollection GetVendors()
        {
            var vendors = new VendorCollection();
            foreach (ListItem listItem in lbVendors.Items)
            {
                int vendorId;
                if (int.TryParse(listItem.Value, out vendorId))
                {
                    vendors.Add(_productService.GetVendor(vendorId));
                }
            }

            return vendors;
        }

        /// <summary>
        /// Rebuilds search option entities from the list box ids with one service call per entry.
        /// </summary>
        private SearchOptionCollection GetSearchOptions()
        {
            var options = new SearchOptionCollection();
            foreach (ListItem listItem in lbOptions.Items)
            {
                int optionId;
                if (int.TryParse(listItem.Value, out optionId))
                {
                    options.Add(_searchCategoryService.GetSearchOption(optionId));
                }
            }

            return options;
        }

        /// <summary>
        /// Loads the contents of the selected aspect. An integer-valued selection always parses,
        /// including the placeholder's "-1", so the service is called for the placeholder too. Only
        /// non-integer values keep the empty collection.
        /// </summary>
        private CategorySearchAspectContentCollection GetSearchAspectContents()
        {
            var aspectContents = new CategorySearchAspectContentCollection();
            int id;
            if (int.TryParse(ddlSearchAspect.SelectedValue, out id))
            {
                aspectContents = _searchCategoryService.GetSearchAspectContentsBySearchAspectId(id);
            }

            return aspectContents;
        }

        /// <summary>
        /// Shows or hides each result tab together with its link, so panels and links stay in step.
        /// </summary>
        private void ShowHideTabs(bool show)
        {
            statsTab.Visible = show;
            productsTab.Visible = show;
            featuredProductsTab.Visible = show;
            productsQueryTab.Visible = show;
            featuredProductsQueryTab.Visible = show;

            statsTabLink.Visible = show;
            productsTabLink.Visible = show;
            featuredProductsTabLink.Visible = show;
            productsQueryTabLink.Visible = show;
            featuredProductsQueryTabLink.Visible = show;
        }

        /// <summary>
        /// Exactly one of the two paging parameter panels is visible, chosen by the compression
        /// checkbox.
        /// </summary>
        private void ShowHideParameters()
        {
            vendorCompressionParameters.Visible = enableVendorCompressionCheckBox.Checked;
            nonVendorCompressionParameters.Visible = !enableVendorCompressionCheckBox.Checked;
        }

        /// <summary>
        /// create excel file
        /// </summary>
        /// <param name="basicInfo">basic search collection</param>
        /// <param name="result">search information collection</param>
        private void CreateExcelFile
            (CategorySearchInformation basicInfo, AdminCategorySearchInformation result)
        {
            // set the extension for excel file
            var extnXlx = ".xlsx";
            //Define virtual path for temporary folder
            var virtualPath = "~/ModuleAdmin/Search/TemporaryFiles";
            // The workbook is saved under this virtual folder, mapped to a server path, so the
            // folder must exist and be writable before saving.
            var isFolderCreated = CreateTemporaryFolder(virtualPath);

            // The file name carries the current local time to the second, so downloads made in
            // different seconds get different files in the temporary folder.
            if (isFolderCreated)
            {
                //Create file name using current date and time
                var fileName = "Search_Report_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + extnXlx;
                //Define relative path for excel file
                var relativeFilePath = virtualPath + "/" + fileName;

                //open an empty xls workbook
                using (ExcelEngine excelEngine = new ExcelEngine())
                {
                    //Get instance from excelEngine.Excel
                    IApplication application = excelEngine.Excel;

                    //Create Excel 2007+ format
                    IWorkbook workbook = application.Workbooks.Create(3);
                    // Create(3) gives three worksheets, used in order for the summary, all
                    // products and featured products.
                    workbook.Version = ExcelVersion.Excel2007;

                    //Get 1st worksheet
                    IWorksheet summarySheetWorksheet = workbook.Worksheets[0];

                    //Get 2nd worksheet
                    IWorksheet allProductsSheetWorksheet = workbook.Worksheets[1];

                    //Get 3rd worksheet
                    IWorksheet featuredProductsSheetWorksheet = workbook.Worksheets[2];

                    //Create Excel Utility Class Object
                    var excelUtility = new ExcelUtility();

                    //call render header method and set header
                    string siteName = VerticalPlatform.Admin.Web.AdminContext.Current.Site.Name;
                    // Full name of the logged-in user, written into the summary header.
                    string UserName = VerticalPlatform.Admin.Web.AdminContext.Current.LoggedUser.FirstName + " " + VerticalPlatform.Admin.Web.AdminContext.Current.LoggedUser.LastName;
                    string reportName = "Search Simulator Results";

                    // The header is written before the summary rows, which start at row 13. Then
                    // both product sheets are filled, the workbook is saved to disk, and only then
                    // is the saved file streamed to the browser.
                    excelUtility.RenderSummaryHeader(summarySheetWorksheet, siteName, DateTime.Now, UserName, reportName);

                    //Render the summary sheet
                    RenderSummarySheet(summarySheetWorksheet, basicInfo);

                    //Render the all products sheet
                    RenderAllProductsSheet(allProductsSheetWorksheet, result);

                    //Render the featured products sheet
                    RenderFeaturedProductsSheet(featuredProductsSheetWorksheet, result);

                    //save the file using SaveAs()
                    workbook.SaveAs(Server.MapPath(relativeFilePath));
                    
                    // Download the created excel file
                    DownLoadExcelFile(relativeFilePath, fileName);
                }
            }
            else
            {
                // The notice shows the virtual path rather than the mapped server path.
                var errorMessage = "Temporary folder creation failed. path : " + virtualPath;
                NotifyHelper.SetMessage(errorMessage, "error");
            }
        }

        /// <summary>
        /// render the data for the summary sheet
        /// </summary>
        /// <param name="sheet">excel sheet</param>
        /// <param name="basicInfo">basic search collection</param>
        private void RenderSummarySheet(IWorksheet sheet, CategorySearchInformation basicInfo)
        {
            // Writes the search inputs as label and value pairs in columns 3 and 4, beginning one
            // row below baseIndex, so below whatever the summary header wrote.
            sheet.Name = "Summary";
            //Set Column Width
            // column name cell index  and column value cell index  
            var baseIndex = 12;
            // Column 3 holds the labels and column 4 the values. Widths are set through cells of
            // row 12, but they apply to the whole column.
            var nameIndex = 3;
            var valueIndex = 4;
            sheet.Range[baseIndex, nameIndex].ColumnWidth = 30;
            sheet.Range[baseIndex, valueIndex].ColumnWidth = 50;

            // Fill Data into summary sheet
            sheet.Range[baseIndex + 1, nameIndex].Value = "Category";
            // Category must be loaded, because its Name is read directly.
            sheet.Range[baseIndex + 1, valueIndex].Value = basicInfo.Category.Name;
            sheet.Range[baseIndex + 1, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 2, nameIndex].Value = "Completeness Multiplier %";
            sheet.Range[baseIndex + 2, valueIndex].Value = txtCompletenessMultiplier.Text;
            sheet.Range[baseIndex + 2, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 3, nameIndex].Value = "Business Value Multiplier %";
            sheet.Range[baseIndex + 3, valueIndex].Value = txtBusinessValueMultiplier.Text;
            sheet.Range[baseIndex + 3, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 4, nameIndex].Value = "Featured Item Threshold %";
            sheet.Range[baseIndex + 4, valueIndex].Value = txtFeaturedThreshold.Text;
            sheet.Range[baseIndex + 4, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 5, nameIndex].Value = "Search Text";
            sheet.Range[baseIndex + 5, valueIndex].Value = txtSearchText.Text;
            sheet.Range[baseIndex + 5, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 6, nameIndex].Value = "Search Aspect";
            // Text of the selected aspect and country entries. These rely on the dropdowns having
            // a selection, as OnLoad sets up.
            sheet.Range[baseIndex + 6, valueIndex].Value = ddlSearchAspect.SelectedItem.Text;
            sheet.Range[baseIndex + 6, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 7, nameIndex].Value = "Country";
            sheet.Range[baseIndex + 7, valueIndex].Value = ddlCountry.SelectedItem.Text;
            sheet.Range[baseIndex + 7, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 8, nameIndex].Value = "Search Options";
            // Option names are fetched again through the service rather than taken from the list
            // box text.
            sheet.Range[baseIndex + 8, valueIndex].Value = StringHelper.GetCommaSeparatedString(GetSearchOptions(), x => x.Name);
            sheet.Range[baseIndex + 8, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            sheet.Range[baseIndex + 9, nameIndex].Value = "Enable Vendor Compression";
            sheet.Range[baseIndex + 9, valueIndex].Value = enableVendorCompressionCheckBox.Checked.ToString(CultureInfo.InvariantCulture);
            sheet.Range[baseIndex + 9, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

            // The last three rows describe whichever paging mode was active, so rows 22 to 24 mean
            // different things in the two modes.
            if (enableVendorCompressionCheckBox.Checked)
            {
                sheet.Range[baseIndex + 10, nameIndex].Value = "Number of Pages";
                sheet.Range[baseIndex + 10, valueIndex].Value = numberOfVendorPages.Text;
                sheet.Range[baseIndex + 10, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

                sheet.Range[baseIndex + 11, nameIndex].Value = "Vendors per Page";
                sheet.Range[baseIndex + 11, valueIndex].Value = vendorsPerPageTextBox.Text;
                sheet.Range[baseIndex + 11, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

                sheet.Range[baseIndex + 12, nameIndex].Value = "Products per Vendor";
                sheet.Range[baseIndex + 12, valueIndex].Value = productsPerVendorTextBox.Text;
                sheet.Range[baseIndex + 12, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;
            }
            else
            {
                sheet.Range[baseIndex + 10, nameIndex].Value = "Number of Pages";
                sheet.Range[baseIndex + 10, valueIndex].Value = txtNumberOfPages.Text;
                sheet.Range[baseIndex + 10, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

                sheet.Range[baseIndex + 11, nameIndex].Value = "Results Per Page";
                sheet.Range[baseIndex + 11, valueIndex].Value = txtResultsPerPage.Text;
                sheet.Range[baseIndex + 11, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;

                sheet.Range[baseIndex + 12, nameIndex].Value = "Vendors";
                sheet.Range[baseIndex + 12, valueIndex].Value = StringHelper.GetCommaSeparatedString(GetVendors(), x => x.Name);
                sheet.Range[baseIndex + 12, valueIndex].HorizontalAlignment = ExcelHAlign.HAlignLeft;
            }
        }

        /// <summary>
        /// render the data for all products sheet
        /// </summary>
        /// <param name="sheet">excel sheet</param>
        /// <param name="result">search information collection</param>
        private void RenderAllProductsSheet(IWorksheet sheet, AdminCategorySearchInformation result)
        {
            // Writes a bold grey header in row 1 with 13 columns, then one row per hit from row 2,
            // using the same paging numbering and natural score formula as the grid.
            sheet.Name = "All Products";
            // The variable names skip cell2, but the cells still cover columns 1 to 13 in order.
            IRange cell1 = sheet.Range[1, 1];
            IRange cell3 = sheet.Range[1, 2];
            IRange cell4 = sheet.Range[1, 3];
            IRange cell5 = sheet.Range[1, 4];
            IRange cell6 = sheet.Range[1, 5];
            IRange cell7 = sheet.Range[1, 6];
            IRange cell8 = sheet.Range[1, 7];
            IRange cell9 = sheet.Range[1, 8];
            IRange cell10 = sheet.Range[1, 9];
            IRange cell11 = sheet.Range[1, 10];
            IRange cell12 = sheet.Range[1, 11];
            IRange cell13 = sheet.Range[1, 12];
            IRange cell14 = sheet.Range[1, 13];

            // Filling Header Row in Excel report
            // set row col and value for first cell
            cell1.Value = "Page";

            // set row col and value for second cell
            cell3.Value = "Index";

            // set row col and value for third cell
            cell4.Value = "Id";

            cell5.Value = "Name";

            cell6.Value = "Catalog Number";

            cell7.Value = "Completeness";

            cell8.Value = "Business Value";

            cell9.Value = "Rank";

            cell10.Value = "Rank Weight";

            cell11.Value = "Search Rank";

            cell12.Value = "Vendors";

            cell13.Value = "Natural ES Score";

            cell14.Value = "Final Score";

            // create a list of cell to modify values on header cell
            List<IRange> columnCells = new List<IRange>();

            // Column 1 is added to the list twice, so its styling is applied twice with the same
            // values.
            columnCells.Add(sheet.Range[1, 1]);

            // set row col values 
            columnCells.Add(sheet.Range[1, 1]);
            columnCells.Add(sheet.Range[1, 2]);
            columnCells.Add(sheet.Range[1, 3]);
            columnCells.Add(sheet.Range[1, 4]);
            columnCells.Add(sheet.Range[1, 5]);
            columnCells.Add(sheet.Range[1, 6]);
            columnCells.Add(sheet.Range[1, 7]);
            columnCells.Add(sheet.Range[1, 8]);
            columnCells.Add(sheet.Range[1, 9]);
            columnCells.Add(sheet.Range[1, 10]);
            columnCells.Add(sheet.Range[1, 11]);
            columnCells.Add(sheet.Range[1, 12]);
            columnCells.Add(sheet.Range[1, 13]);

            //Modify each cell created above in the collection
            foreach (IRange cells in columnCells)
            {
                // set the width of column in sheet
                cells.ColumnWidth = 20;

                // set the color for all header column in sheet
                cells.CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

                // set the font style for sheet->row->col
                cells.CellStyle.Font.Bold = true;
            }

            // A missing result set leaves the sheet with only its header row.
            if (null != result.AllProductResults)
            {
                var rowIndex = 2;
                var index = 0;
                var vendorId = 0;
                double page = 0;
                var inPageIndex = 0;
                foreach (var item in result.AllProductResults.Hits.Hits)
                {
                    // The compressed numbering counts a new vendor whenever the manufacturer id
                    // changes, as in RenderInformation.
                    if (enableVendorCompressionCheckBox.Checked)
                    {
                        var vendorsPerPage = Convert.ToInt32(vendorsPerPageTextBox.Text, CultureInfo.InvariantCulture);
                        if (item.Fields.ManufacturerId != vendorId)
                        {
                            vendorId = item.Fields.ManufacturerId;
                            index++;
                            if (((index - 1) % vendorsPerPage) == 0)
                            {
                                inPageIndex = 0;
                                page++;
                            }
                        }

                        inPageIndex++;
                    }
                    else
                    {
                        // The zero-based position is rowIndex minus 2, because data starts at row
                        // 2. With 30 per page, row 32 is position 30, giving page 2 and in-page
                        // index 1.
                        var resultsPerPage = Convert.ToInt32(txtResultsPerPage.Text, CultureInfo.InvariantCulture);
                        page = Math.Floor((rowIndex - 2) / (double)(resultsPerPage)) + 1;
                        int remainder;
                        Math.DivRem((rowIndex - 2), resultsPerPage, out remainder);
                        inPageIndex = remainder + 1;
                    }

                    // Same inverse of the final score formula as the grid rows, with the
                    // multipliers reread from the text boxes for each row.
                    var naturalESScore = item.Score / (1 + item.Fields.RankWeight + 0.01 * GetCompletenessMultiplier() * item.Fields.Completeness + 0.01 * GetBusinessValueMultiplier() * item.Fields.BusinessValue);

                    sheet.Range[rowIndex, 1].Value = page.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 2].Value = inPageIndex.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 3].Value = item.Fields.ContentId.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 4].Value = item.Fields.Name;
                    sheet.Range[rowIndex, 5].Value = item.Fields.Catalog;
                    sheet.Range[rowIndex, 6].Value = item.Fields.Completeness.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 7].Value = item.Fields.BusinessValue.ToString(CultureInfo.CurrentCulture);
                    // Here the rank is written as the enum member name, not through EnumHelper as
                    // in the grid.
                    sheet.Range[rowIndex, 8].Value = ((Rank)item.Fields.Rank).ToString();
                    sheet.Range[rowIndex, 9].Value = item.Fields.RankWeight.ToString();
                    sheet.Range[rowIndex, 10].Value = item.Fields.SearchRank.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 11].Value = GetVendorNames(item.Fields.Vendors);
                    // The natural score is rounded to six decimals and formatted with the current
                    // culture, like the grid.
                    sheet.Range[rowIndex, 12].Value = decimal.Round((decimal)naturalESScore, 6).ToString();
                    sheet.Range[rowIndex, 13].Value = item.Score.ToString(CultureInfo.CurrentCulture);
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// render the data for featured products sheet
        /// </summary>
        /// <param name="sheet">excel sheet</param>
        /// <param name="result">search information collection</param>
        private void RenderFeaturedProductsSheet(IWorksheet sheet, AdminCategorySearchInformation result)
        {
            // Same layout as the all-products sheet, but without the rank column and with
            // percentage relevancy as column 13.
            sheet.Name = "Featured Products";

            IRange cell1 = sheet.Range[1, 1];
            IRange cell3 = sheet.Range[1, 2];
            IRange cell4 = sheet.Range[1, 3];
            IRange cell5 = sheet.Range[1, 4];
            IRange cell6 = sheet.Range[1, 5];
            IRange cell7 = sheet.Range[1, 6];
            IRange cell8 = sheet.Range[1, 7];
            IRange cell9 = sheet.Range[1, 8];
            IRange cell10 = sheet.Range[1, 9];
            IRange cell11 = sheet.Range[1, 10];
            IRange cell12 = sheet.Range[1, 11];
            IRange cell13 = sheet.Range[1, 12];
            IRange cell14 = sheet.Range[1, 13];

            // Filling Header Row in Excel report
            // set row col and value for first cell
            cell1.Value = "Page";

            // set row col and value for second cell
            cell3.Value = "Index";

            // set row col and value for third cell
            cell4.Value = "Id";

            cell5.Value = "Name";

            cell6.Value = "Catalog Number";

            cell7.Value = "Completeness";

            cell8.Value = "Business Value";

            cell9.Value = "Search Rank";

            cell10.Value = "Rank Weight";

            cell11.Value = "Vendors";

            cell12.Value = "Natural ES Score";

            cell13.Value = "Final Score";

            cell14.Value = "Percentage Relevancy";

            // create a list of cell to modify values on header cell
            List<IRange> columnCells = new List<IRange>();

            columnCells.Add(sheet.Range[1, 1]);

            // set row col values 
            columnCells.Add(sheet.Range[1, 1]);
            columnCells.Add(sheet.Range[1, 2]);
            columnCells.Add(sheet.Range[1, 3]);
            columnCells.Add(sheet.Range[1, 4]);
            columnCells.Add(sheet.Range[1, 5]);
            columnCells.Add(sheet.Range[1, 6]);
            columnCells.Add(sheet.Range[1, 7]);
            columnCells.Add(sheet.Range[1, 8]);
            columnCells.Add(sheet.Range[1, 9]);
            columnCells.Add(sheet.Range[1, 10]);
            columnCells.Add(sheet.Range[1, 11]);
            columnCells.Add(sheet.Range[1, 12]);
            columnCells.Add(sheet.Range[1, 13]);

            //Modify each cell created above in the collection
            foreach (IRange cells in columnCells)
            {
                // set the width of column in sheet
                cells.ColumnWidth = 20;

                // set the color for all header column in sheet
                cells.CellStyle.ColorIndex = ExcelKnownColors.Grey_40_percent;

                // set the font style for sheet->row->col
                cells.CellStyle.Font.Bold = true;
            }

            // A missing featured result leaves the sheet with only its header row.
            if (null != result.FeaturedProductsResults)
            {
                var rowIndex = 2;
                var index = 0;
                var vendorId = 0;
                double page = 0;
                var inPageIndex = 0;
                foreach (var item in result.FeaturedProductsResults.Hits.Hits)
                {
                    if (enableVendorCompressionCheckBox.Checked)
                    {
                        var vendorsPerPage = Convert.ToInt32(vendorsPerPageTextBox.Text, CultureInfo.InvariantCulture);
                        if (item.Fields.ManufacturerId != vendorId)
                        {
                            vendorId = item.Fields.ManufacturerId;
                            index++;
                            if (((index - 1) % vendorsPerPage) == 0)
                            {
                                inPageIndex = 0;
                                page++;
                            }
                        }

                        inPageIndex++;
                    }
                    else
                    {
                        var resultsPerPage = Convert.ToInt32(txtResultsPerPage.Text, CultureInfo.InvariantCulture);
                        page = Math.Floor((rowIndex - 2) / (double)(resultsPerPage)) + 1;
                        int remainder;
                        Math.DivRem((rowIndex - 2), resultsPerPage, out remainder);
                        inPageIndex = remainder + 1;
                    }

                    // Inverse of the final score formula, computed the same way as for the
                    // all-products sheet.
                    var naturalESScore = item.Score / (1 + item.Fields.RankWeight + 0.01 * GetCompletenessMultiplier() * item.Fields.Completeness + 0.01 * GetBusinessValueMultiplier() * item.Fields.BusinessValue);
                
                    sheet.Range[rowIndex, 1].Value = page.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 2].Value = inPageIndex.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 3].Value = item.Fields.ContentId.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 4].Value = item.Fields.Name;
                    sheet.Range[rowIndex, 5].Value = item.Fields.Catalog;
                    sheet.Range[rowIndex, 6].Value = item.Fields.Completeness.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 7].Value = item.Fields.BusinessValue.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 8].Value = item.Fields.SearchRank.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 9].Value = item.Fields.RankWeight.ToString(CultureInfo.CurrentCulture);
                    sheet.Range[rowIndex, 10].Value = GetVendorNames(item.Fields.Vendors);
                    sheet.Range[rowIndex, 11].Value = decimal.Round((decimal)naturalESScore, 6).ToString();
                    sheet.Range[rowIndex, 12].Value = item.Score.ToString(CultureInfo.CurrentCulture);
                    // The percentage uses _maxScore from the search run in this request.
                    sheet.Range[rowIndex, 13].Value = GetFeaturedPercentage(item.Score).ToString(CultureInfo.InvariantCulture);
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// create temporary folder
        /// </summary>
        /// <param name="directoryPath">temporary folder path</param>
        /// <returns>true or false</returns>
        private bool CreateTemporaryFolder(string directoryPath)
        {
            // set result to true
            bool result = true;

            // Creates the folder if it does not exist and returns whether it is now usable. IO,
            // access, argument and unsupported-path exceptions are logged and turned into false,
            // while any other exception propagates to the caller.
            try
            {
                //  check whether the directory exists
                if (!System.IO.Directory.Exists(Server.MapPath(directoryPath)))
                {
                    // create the temporary directory
                    System.IO.Directory.CreateDirectory(Server.MapPath(directoryPath));
                }
             }
            //  throws when the directory path is too long
            catch (System.IO.IOException ex)
            {
                // Only the exception message is logged, not the full exception.
                Log.Error(ex.Message);
                result = false;
            }
            //  throws when the directory path doesnt have permission 
            catch (UnauthorizedAccessException uax)
            {
                Log.Error(uax.Message);
                result = false;
            }
            // throws when the syntax of the directory path is wrong
            catch (ArgumentException aex)
            {
                Log.Error(aex.Message);
                result = false;
            }
            // throws when the path format is not supported
            catch (NotSupportedException nex)
            {
                Log.Error(nex.Message);
                result = false;
            }

            // True also when the folder already existed.
            return result;
        }

        /// <summary>
        /// download excel file
        /// </summary>
        /// <param name="relativeFilePath">excel file path</param>
        /// <param name="fileName">excel file name</param>
        private void DownLoadExcelFile(string relativeFilePath, string fileName)
        {
            // Streams the saved workbook as an attachment. It does nothing when either argument is
            // empty.
            if (!string.IsNullOrEmpty(relativeFilePath) && !string.IsNullOrEmpty(fileName))
            {
                // download the excel file
                Response.ContentType = "application/octet-stream";
                // The file name goes into the header unquoted. It contains no spaces because
                // CreateExcelFile builds it from fixed text and a timestamp.
                Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
                // Writes the file from its mapped physical path into the response. The file stays
                // in the temporary folder afterwards.
                Response.WriteFile(Server.MapPath(relativeFilePath));
                // Response.End stops the request by raising ThreadAbortException in ASP.NET, so no
                // page rendering follows the download. The surrounding using block still disposes
                // the Excel engine as the exception unwinds.
                Response.End();
            }
        }
    }
}
