/*
 * Keeps the state of the product add/edit screen in the ASP.NET session and moves it between the
 * platform services and the caller. Load clears the session and fills one ProductTabInformation
 * object. For a stored product that data comes from the services; for a new product it comes from
 * defaults, and it can be seeded from a session-held list of child products. Callers then read and
 * change that object through the static shortcut properties, each of which reads through the
 * session-backed ProductTabInformation property. Validate gathers every error into
 * SaveErrorMessage, and SaveProduct runs PrepareDataForSave, hands the whole object to
 * ProductService and queues search-index updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;

using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.ModuleAdmin.Location;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.ModuleAdmin.Product
{
    using Category = VerticalPlatform.Core.Data.Entities.Category;

    /// <summary>
    /// Static, so every member works on the current request's session through HttpContext.Current
    /// and holds no state of its own. Any member that touches the session needs a live request with
    /// session state enabled, or reading HttpContext.Current.Session fails.
    /// </summary>
    public static class ProductTabInformationModel
    {
        #region Constants
        /// <summary>
        /// ClearSessionVariables removes the first four keys. The two ProductCompression keys are
        /// not cleared there; Load empties the child product key itself once it has read it.
        /// </summary>
        private const string ProductInformationSessionKey = "AddEditProduct.ProductTabInformation";
        private const string SelectedMenuTabSessionKey = "SelectedMenuTab";
        private const string TempImagePathSessionKey = "TempImagePath";
        private const string ImageResizeStatusSessionKey = "ImageResizeStatus";
        /// <summary>
        /// Set as SaveErrorMessage by SaveProductCategories when an enabled category's matrix type
        /// does not match the product type, and copied into the combined message by Validate.
        /// </summary>
        public const string CategoryValidationErrorMessage = "Only service categories are allowed to associate with a service.";
        public const string ProductCompressionChildProductCollectionSessionKey = "ProductCompression.ChildProductCollection";
        public const string ProductCompressionGroupToProductCollectionSessionKey = "ProductCompression.GroupToProductCollection";
        #endregion


        #region Properties
        /// <summary>
        /// Created lazily: the first read after ClearSessionVariables stores a new empty
        /// ProductTabInformation, and later reads in the same session share that instance. The as
        /// cast yields null if an object of another type sits under the key.
        /// </summary>
        public static ProductTabInformation ProductTabInformation
        {
            get
            {
                if (HttpContext.Current.Session[ProductInformationSessionKey] != null)
                {
                    return HttpContext.Current.Session[ProductInformationSessionKey] as ProductTabInformation;
                }
                else
                {
                    ProductTabInformation info = new ProductTabInformation();
                    HttpContext.Current.Session[ProductInformationSessionKey] = info;
                    return info;
                }
            }
            set
            {
                HttpContext.Current.Session[ProductInformationSessionKey] = value;
            }
        }

        public static string SelectedMenuTab
        {
            get
            {
                // Defaults to "0", and on the first read that default is also written to the
                // session, so the key exists afterwards.
                string selectedTab = "0";
                if (HttpContext.Current.Session[SelectedMenuTabSessionKey] == null)
                    HttpContext.Current.Session[SelectedMenuTabSessionKey] = "0";
                else
                    selectedTab = HttpContext.Current.Session[SelectedMenuTabSessionKey].ToString();
                return selectedTab;
            }
            set
            {
                HttpContext.Current.Session[SelectedMenuTabSessionKey] = value;
            }
        }

        public static String TempImagePath
        {
            get
            {
                // Returns null, not an empty string, when nothing was stored.
                if (HttpContext.Current.Session[TempImagePathSessionKey] != null)
                    return HttpContext.Current.Session[TempImagePathSessionKey].ToString();
                else
                    return null;
            }
            set
            {
                HttpContext.Current.Session[TempImagePathSessionKey] = value;
            }
        }

        public static bool ImageResizeStatus
        {
            get
            {
                // False when unset. A stored value that is not a bool makes the unboxing cast
                // throw.
                if (HttpContext.Current.Session[ImageResizeStatusSessionKey] != null)
                    return (bool)HttpContext.Current.Session[ImageResizeStatusSessionKey];
                else
                    return false;
            }
            set
            {
                HttpContext.Current.Session[ImageResizeStatusSessionKey] = value;
            }
        }

        /// <summary>
        /// Both search flags live on ProductTabInformation, so a reset of the session object by
        /// Load clears them. SaveProduct reads them after saving to decide which search updates to
        /// queue.
        /// </summary>
        public static bool ArticleSearchContentModified
        {
            get { return ProductTabInformation.ArticleSearchContentModified; }
            set { ProductTabInformation.ArticleSearchContentModified = value; }
        }

        public static bool ChildProductSearchContentModified
        {
            get { return ProductTabInformation.ChildProductSearchContentModified; }
            set { ProductTabInformation.ChildProductSearchContentModified = value; }
        }



        public static ContentLeadActionLocationInformationCollection ProductLeadActionLocationInformation
        {
            // Read-only; the collection is filled by LoadProductLeadActionLocations and appended
            // to, never replaced, here.
            get { return ProductTabInformation.LeadActionLocationInformation; }
        }
        #endregion

        /// <summary>
        /// Fetches the settings for each ContentToContentList item by its id and stores them keyed
        /// by that id, so two items with the same id end up sharing one entry. It must run after
        /// the list is complete.
        /// </summary>
        private static void LoadContentToContentSettings()
        {
            foreach(var item in ProductTabInformation.ContentToContentList)
            {
                ProductTabInformation.ContentToContentSettings[item.Id] = ContentToContentSettingHelper.GetContentToContentSettings(item.Id);
            }
        }

        /// <summary>
        /// A productId above zero loads the stored product. Any other value starts a new product,
        /// using vendorId and categoryId when they are above zero and the session child-product
        /// list when isSKUProduct is true.
        /// </summary>
        public static void Load(int productId, int vendorId, int categoryId, bool isSKUProduct)
        {
            // Runs first so that every ProductTabInformation read below lands on a fresh object
            // rather than on data left from a previous product.
            ClearSessionVariables();

            //Service instances
            LocationService locationService = ServiceFactory.CreateService<LocationService>();
            CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            PageService pageService = ServiceFactory.CreateService<PageService>();

            if (productId > 0)
            {
                LeadService leadService = ServiceFactory.CreateService<LeadService>();

                // Product is assigned before the other lookups because the content-to-content
                // queries below read its SiteId.
                ProductTabInformation.Product = productService.GetProduct(productId);

                SiteService siteService = ServiceFactory.CreateService<SiteService>();
                ProductTabInformation.FixedUrl = siteService.GetFixedUrl(ContentType.Product, productId);

                // Each list is appended to the freshly created session object, so it holds exactly
                // what the service returned for this product.
                ProductTabInformation.ProductParameterList.AddRange(productService.GetProductParametersByProductId(productId));
                ProductTabInformation.ProductCategoryInformationList.AddRange(categoryService.GetProductCategoryInformationByProductId(productId));
                ProductTabInformation.ProductVendorList.AddRange(productService.GetAdminProductVendorInformationByProductId(productId));
                ProductTabInformation.CurrentSpecificationInformation.AddRange(productService.GetSpecificationInformation(ContentType.Product, productId));
                ProductTabInformation.ModelInformationList.AddRange(productService.GetModelInformationByProductId(productId));
                ProductTabInformation.ProductToProductList.AddRange(productService.GetProductToProductInformationByProductId(productId));
                ProductTabInformation.ProductUrlInformationList.AddRange(productService.GetProductUrlInformationList(productId));
                ProductTabInformation.SearchOptions.AddRange(productService.GetProductSearchOptionsByProductId(productId));
                ProductTabInformation.ProductDisplayStatusList.AddRange(productService.GetProductDisplayStatusListByProductId(productId));

                ContentService contentService = ServiceFactory.CreateService<ContentService>();
                // ContentToContentList is filled by three queries. This one adds the articles
                // linked to the product, and the two below add page-to-content and coupon links
                // for the product's site.
                ProductTabInformation.ContentToContentList.AddRange(contentService.GetContentToContentByContentTypesAssociatedContentId(ContentType.Article, ContentType.Product, productId, null));

                ProductTabInformation.Metadata = contentService.GetContentMetadata((int)ContentType.Product, productId);
                ProductTabInformation.ContentMetadataPageCollection.AddRange(pageService.GetPageContentMetadataList(productId, (int)ContentType.Product));

                ProductTabInformation.ContentToContentList.AddRange(contentService.GetContentToContentByContentTypes(ProductTabInformation.Product.SiteId, ContentType.Product, ContentType.PageToContent, productId));
                ProductTabInformation.ContentToContentList.AddRange(contentService.GetContentToContentByContentTypes(ProductTabInformation.Product.SiteId, ContentType.Product, ContentType.Coupon, productId));

                // Lead actions and action URLs are fetched for the site of the current admin
                // context, while the content-to-content queries above use Product.SiteId.
                ProductTabInformation.ProductActionContentInformationCollection.AddRange(leadService.GetActionContentInformation(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id, ContentType.Product, productId));
                ProductTabInformation.ContentActionUrlInformationList.AddRange(leadService.GetContentActionUrlInformationList(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id, ContentType.Product, productId));

                ContentLocationCollection contentLocations = null;

                contentLocations = locationService.GetContentLocations(ContentType.Product, productId);

                // The stored locations become the modified list. Validate requires this list to be
                // non-empty once the locations tab has been visited.
                ProductTabInformation.ModifiedLocations.AddRange(contentLocations);

                // Called only after all three ContentToContentList queries, since it walks that
                // list.
                LoadContentToContentSettings();

                LoadProductLeadActionLocations(productId);
            }
            else
            {
                // New product: the detail page and matrix display default to on, and an empty
                // FixedUrl is set so SaveProduct has one to pass to the service.
                ProductTabInformation.Product = new VerticalPlatform.Core.Data.Entities.Product();
                ProductTabInformation.Product.ShowDetailPage = true;
                ProductTabInformation.Product.ShowInMatrix = true;
                ProductTabInformation.FixedUrl = new FixedUrl();
                // Product is already assigned here, which AssociateInitialCategory needs because
                // it may change Product.ProductType.
                AssociateInitialVendor(vendorId);
                AssociateInitialCategory(categoryId);

                if (HttpContext.Current.Session[ProductCompressionChildProductCollectionSessionKey] != null & isSKUProduct)
                {
                    // The child product list is read once. The key is nulled straight after, so a
                    // later Load does not seed from the same list again.
                    ProductCollection childProductCollection = HttpContext.Current.Session[ProductCompressionChildProductCollectionSessionKey] as ProductCollection;
                    HttpContext.Current.Session[ProductCompressionChildProductCollectionSessionKey] = null;
                    // An empty list falls through to the default region, the same result as the
                    // path with no list at all.
                    if (childProductCollection.Count > 0)
                    {
                        ProductToProductInformationCollection productToProductInformationCollection = new ProductToProductInformationCollection();
                        StringBuilder sbProductIds = new StringBuilder();
                        foreach (VerticalPlatform.Core.Data.Entities.Product childProduct in childProductCollection)
                        {
                            // Each child becomes an enabled product-to-product link pointing at
                            // the child's id.
                            ProductToProduct productToProduct = new ProductToProduct();
                            productToProduct.ProductId = childProduct.Id;
                            productToProduct.Enabled = true;

                            ProductToProductInformation productToProductInformation = new ProductToProductInformation();
                            productToProductInformation.ProductToProduct = productToProduct;
                            productToProductInformation.Product = childProduct;

                            productToProductInformationCollection.Add(productToProductInformation);

                            //GET Locations By Product
                            ContentLocationCollection contentLocations = locationService.GetContentLocations(ContentType.Product, childProduct.Id);
                            foreach (ContentLocation productLocation in contentLocations)
                            {
                                // A child's location is copied only if no entry with the same
                                // LocationId and LocationType is already present, so a region
                                // shared by several children is added once. The copies are new
                                // ContentLocation objects that carry only the type and the
                                // location.
                                if (ProductTabInformation.ModifiedLocations.FirstOrDefault(l => l.LocationId == productLocation.LocationId && l.LocationType == productLocation.LocationType) == null)
                                {
                                    ContentLocation contentLocation = new ContentLocation();
                                    contentLocation.ContentType = ContentType.Product;
                                    contentLocation.LocationId = productLocation.LocationId;
                                    contentLocation.LocationType = productLocation.LocationType;
                                    ProductTabInformation.ModifiedLocations.Add(contentLocation);
                                }
                            }
                            // Builds a comma-separated id list with a trailing comma; for example,
                            // children 5 and 9 give "5,9," at this point.
                            sbProductIds.AppendFormat("{0},", childProduct.Id);
                        }
                        ProductTabInformation.ProductToProductList.AddRange(productToProductInformationCollection);

                        // Drops the trailing comma, so "5,9," becomes "5,9". The builder cannot be
                        // empty here because this branch requires at least one child.
                        sbProductIds.Remove(sbProductIds.Length - 1, 1);
                        // Vendor data comes only from the first child: its manufacturer and that
                        // manufacturer's ProductVendor row.
                        VerticalPlatform.Core.Data.Entities.Vendor vendor = productService.GetManufacturer(childProductCollection[0].Id);
                        ProductVendor productVendor = productService.GetProductVendor(childProductCollection[0].Id, vendor.Id);
                        ProductVendorInformation productVendorInformation = new ProductVendorInformation();
                        // Id and ProductId are zeroed, so the copied row no longer refers to the
                        // child's record or to the child product.
                        productVendor.Id = 0;
                        productVendor.ProductId = 0;
                        productVendorInformation.ProductVendor = productVendor;
                        productVendorInformation.Vendor = vendor;
                        ProductTabInformation.ProductVendorList.Add(productVendorInformation);

                        //GET Product Categories by product Ids - Child Products - Groups
                        CategoryCollection categories = categoryService.GetCategoriesByProductId(sbProductIds.ToString());
                        ProductCategoryInformationCollection productCategoryInformationCollection = new ProductCategoryInformationCollection();
                        foreach (Category category in categories)
                        {
                            ProductCategory productCategory = new ProductCategory();
                            productCategory.CategoryId = category.Id;
                            productCategory.Enabled = true;

                            ProductCategoryInformation productCategoryInformation = new ProductCategoryInformation();
                            productCategoryInformation.Category = category;
                            productCategoryInformation.ProductCategory = productCategory;

                            productCategoryInformationCollection.Add(productCategoryInformation);
                        }

                        ProductTabInformation.ProductCategoryInformationList.AddRange(productCategoryInformationCollection);
                    }
                    else
                    {
                        ContentLocation contentLocation = new ContentLocation();
                        contentLocation.ContentType = ContentType.Product;
                        // Default location for a new product: the service's default region, stored
                        // as a Region-type location.
                        contentLocation.LocationId = locationService.GetDefaultRegion().Id;
                        contentLocation.LocationType = LocationType.Region;
                        ProductTabInformation.ModifiedLocations.Add(contentLocation);
                    }
                }
                else
                {
                    ContentLocation contentLocation = new ContentLocation();
                    contentLocation.ContentType = ContentType.Product;
                    contentLocation.LocationId = locationService.GetDefaultRegion().Id;
                    contentLocation.LocationType = LocationType.Region;
                    ProductTabInformation.ModifiedLocations.Add(contentLocation);
                }

            }
            // Both flags start false on every load. Validate only demands a location once
            // VisitedLocationsTab has become true.
            ProductTabInformation.VisitedActionsTab = false;
            ProductTabInformation.VisitedLocationsTab = false;

            // A new product, or a stored one whose metadata lookup returned null, gets an empty
            // ContentMetadata.
            if (ProductTabInformation.Metadata == null)
            {
                ProductTabInformation.Metadata = new ContentMetadata();
            }

            if (ProductTabInformation.LeadActionLocationInformation == null)
            {
                ProductTabInformation.LeadActionLocationInformation.AddRange(new ContentLeadActionLocationInformationCollection());
            }

        }

        /// <summary>
        /// Does nothing when vendorId is zero or negative, when that vendor is already in
        /// ProductVendorList, or when GetVendor returns null. Otherwise it adds the vendor as an
        /// enabled, lead-enabled manufacturer that is not a seller and shows no quote button, with
        /// ProductId 0 for the unsaved product.
        /// </summary>
        public static void AssociateInitialVendor(int vendorId)
        {
            if (vendorId > 0 && ProductVendorList.FirstOrDefault(v => v.Vendor.Id == vendorId) == null)
            {
                ProductService productService = ServiceFactory.CreateService<ProductService>();

                VerticalPlatform.Core.Data.Entities.Vendor vendor = productService.GetVendor(vendorId);
                if (vendor != null)
                {
                    ProductVendor productVendor = new ProductVendor();
                    ProductVendorInformation productVendorInfo = new ProductVendorInformation();

                    productVendor.VendorId = vendor.Id;
                    productVendor.ProductId = 0;
                    productVendor.IsManufacturer = true;
                    productVendor.IsSeller = false;
                    productVendor.ShowGetQuote = false;
                    productVendor.Enabled = true;
                    productVendor.LeadEnabled = true;

                    productVendorInfo.ProductVendor = productVendor;
                    productVendorInfo.Vendor = vendor;

                    ProductVendorList.Add(productVendorInfo);
                }

            }
        }

        /// <summary>
        /// Uses the same guards as AssociateInitialVendor, keyed on the category id. Product must
        /// already be set, because a Service matrix category switches Product.ProductType to
        /// Service before the category is added.
        /// </summary>
        public static void AssociateInitialCategory(int categoryId)
        {
            if (categoryId > 0 && ProductCategoryInformationList.FirstOrDefault(c => c.Category.Id == categoryId) == null)
            {
                CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
                Category category = categoryService.GetById(categoryId);

                if (category != null)
                {
                    if (category.MatrixType == MatrixType.Service)
                        Product.ProductType = ProductType.Service;

                    ProductCategory productCategory = new ProductCategory();
                    ProductCategoryInformation productCategoryInfo = new ProductCategoryInformation();

                    productCategory.CategoryId = category.Id;
                    productCategory.Enabled = true;

                    productCategoryInfo.Category = category;
                    productCategoryInfo.ProductCategory = productCategory;

                    ProductCategoryInformationList.Add(productCategoryInfo);
                }
            }
        }

        /// <summary>
        /// Runs every check instead of stopping at the first, appending each message to one string
        /// that ends up in SaveErrorMessage. It returns true only if none fail. Each of these fails
        /// it: no category, no vendor, no manufacturer, a category type mismatch, an empty name, no
        /// location after the locations tab was visited, or bad dates.
        /// </summary>
        public static bool Validate()
        {
            bool validate = true;
            StringBuilder sbError = new StringBuilder();
            ProductTabInformation.SaveErrorMessage = string.Empty;

            if (ProductCategoryInformationList.Count == 0)
            {
                sbError.Append("Please associate at least a single category to the product. ");
                validate = false;
            }

            if (ProductVendorList.Count == 0)
            {
                sbError.Append("Please add at least a single vendor. ");
                validate = false;
            }

            // IsManufacturerAddedForAllVendors passes as soon as one vendor is flagged as
            // manufacturer.
            if (!IsManufacturerAddedForAllVendors())
            {
                sbError.Append("Please add a manufacturer for this product. ");
                validate = false;
            }

            // SaveProductCategories resets SaveErrorMessage and may set it, so its message is
            // copied into sbError immediately. With DisableCategories true, this call also
            // switches off mismatched categories as a side effect of validating.
            if (!SaveProductCategories(ProductTabInformation.DisableCategories))
            {
                sbError.Append(ProductTabInformation.SaveErrorMessage);
                validate = false;
            }

            if (string.IsNullOrEmpty(Product.Name))
            {
                sbError.Append("Please add a product name. ");
                validate = false;
            }

            // The location requirement applies only after the locations tab was visited. A new
            // product already carries a default region from Load.
            if (ProductTabInformation.VisitedLocationsTab)
            {
                if (ModifiedLocations.Count() == 0)
                {
                    sbError.Append("Please add a location. ");
                    validate = false;
                }
            }

            //Validate Product Start Date, End Date
            ProductParameter productStartDateParameter = ProductParameterList.FirstOrDefault(pp => pp.ParameterType == ParameterType.ProductStartDate);
            ProductParameter productEndDateParameter = ProductParameterList.FirstOrDefault(pp => pp.ParameterType == ParameterType.ProductEndDate);

            // Start and end dates are optional parameters, and only the first parameter of each
            // type is checked. A start date only has to parse: any parseable date passes, past or
            // future.
            if (productStartDateParameter != null && !string.IsNullOrEmpty(productStartDateParameter.ParameterValue))
            {
                DateTime startDate = DateTime.MinValue;
                if (DateTime.TryParse(productStartDateParameter.ParameterValue, out startDate) == false)
                {
                    sbError.Append("Please enter a valid start date. ");
                    validate = false;
                }
            }

            // Compared with local DateTime.Now, the same clock PrepareDataForSave uses to enable
            // or disable the product. For example, an end date one minute ago fails even though it
            // parses.
            if (productEndDateParameter != null && !string.IsNullOrEmpty(productEndDateParameter.ParameterValue))
            {
                DateTime endDate = DateTime.MinValue;
                // If we can't parse the end date, error
                if (DateTime.TryParse(productEndDateParameter.ParameterValue, out endDate) == false ||

                    // Or if the end date is _now_ or in the past, error
                    DateTime.Now > endDate)
                {
                    sbError.Append("Please enter a valid end date. ");
                    validate = false;
                }
            }

            // Ordering is checked only when both dates parse, because a value that fails to parse
            // was already reported above. Equal start and end dates pass.
            if (productStartDateParameter != null && productEndDateParameter != null &&
                !string.IsNullOrEmpty(productStartDateParameter.ParameterValue) &&
                !string.IsNullOrEmpty(productEndDateParameter.ParameterValue))
            {
                DateTime startDate = DateTime.MinValue;
                DateTime endDate = DateTime.MinValue;
                if (DateTime.TryParse(productStartDateParameter.ParameterValue, out startDate) &&
                    DateTime.TryParse(productEndDateParameter.ParameterValue, out endDate))
                {
                    if (startDate > endDate)
                    {
                        sbError.Append("Start date cannot be greater than end date. ");
                        validate = false;
                    }
                }
            }

            // A start date without an end date fails, while an end date on its own is allowed.
            if (productStartDateParameter != null && !string.IsNullOrEmpty(productStartDateParameter.ParameterValue))
            {
                if (productEndDateParameter == null || string.IsNullOrEmpty(productEndDateParameter.ParameterValue))
                {
                    sbError.Append("End date is required for product start date parameter. ");
                    validate = false;
                }
            }

            ProductTabInformation.SaveErrorMessage = sbError.ToString();
            return validate;
        }

        /// <summary>
        /// Populates the errorMessage string with any error message regarding categories
        /// </summary>
        /// <returns>Returns false if there was an error, true otherwise</returns>
        public static bool SaveProductCategories(bool? disableCategories)
        {
            // The mode depends on disableCategories. With null, enabled categories are checked and
            // the method fails on the first whose matrix type does not match Product.ProductType.
            // With true, every mismatched category is disabled instead and the method never fails.
            // With false, nothing is checked and it returns true.
            bool validSave = true;
            ProductTabInformation.SaveErrorMessage = string.Empty;
            Category category;
            CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
            ProductService productService = ServiceFactory.CreateService<ProductService>();

            if (!disableCategories.HasValue)
            {
                foreach (ProductCategoryInformation pci in ProductTabInformation.ProductCategoryInformationList)
                {
                    // Each category is fetched again through the service by its id, rather than
                    // read from pci.Category.
                    category = categoryService.GetById(pci.ProductCategory.CategoryId);
                    if ((pci.ProductCategory.Enabled && !productService.IsMatchingProductCategoryType(Product.ProductType, category.MatrixType)))
                    {
                        validSave = false;
                        ProductTabInformation.SaveErrorMessage = CategoryValidationErrorMessage;
                        // Stops at the first mismatch, so a single message is set however many
                        // categories mismatch.
                        break;
                    }


                }
            }
            else if (disableCategories == true)
            {
                foreach (ProductCategoryInformation pci in ProductTabInformation.ProductCategoryInformationList)
                {
                    category = categoryService.GetById(pci.ProductCategory.CategoryId);
                    if (!productService.IsMatchingProductCategoryType(Product.ProductType, category.MatrixType))
                    {
                        // Mismatched categories stay in the list; only their Enabled flag changes,
                        // and that change is saved with the rest.
                        pci.ProductCategory.Enabled = false;
                    }
                }
            }

            return validSave;
        }

        /// <summary>
        /// Returns true once SaveProductTabInformation completes; search-update queueing follows
        /// that point. Only VerticalPlatform DataException is caught: it sets the failure message
        /// and is logged, and any other exception reaches the caller.
        /// </summary>
        public static bool SaveProduct()
        {
            bool success = false;
            ProductTabInformation.SaveErrorMessage = string.Empty;
            try
            {
                // Must run before the save, since it normalises ids and sets Product.Enabled and
                // the out-of-stock parameter that are saved with the rest.
                PrepareDataForSave();
                ProductService productService = ServiceFactory.CreateService<ProductService>();
                productService.SaveProductTabInformation(ProductTabInformation, FixedUrl);

                success = true;

                MessagingService messagingService = ServiceFactory.CreateService<MessagingService>();
                // Queues one notice that article search data depending on this product changed,
                // using the id the product has after saving.
                if (ArticleSearchContentModified)
                {
                    ModifiedSearchContentDataInformation modifiedContentSearchDataInformation = new ModifiedSearchContentDataInformation();
                    modifiedContentSearchDataInformation.AffectedContentType = ContentType.Article;
                    modifiedContentSearchDataInformation.ChangedContentType = ContentType.Product;
                    modifiedContentSearchDataInformation.ChangedContentId = ProductTabInformation.Product.Id;
                    messagingService.QueueSearchableDataModifiedContent(modifiedContentSearchDataInformation);
                }

                if (ChildProductSearchContentModified)
                {
                    // The child-product notice is queued only when the saved product has at least
                    // one parent association.
                    ProductToProductCollection productToProductCollection = productService.GetParentProductAssociations(ProductTabInformation.Product.Id);
                    if (productToProductCollection.Count > 0)
                    {
                        ModifiedSearchContentDataInformation modifiedContentSearchDataInformation = new ModifiedSearchContentDataInformation();
                        modifiedContentSearchDataInformation.AffectedContentType = ContentType.Product;
                        modifiedContentSearchDataInformation.ChangedContentType = ContentType.Product;
                        modifiedContentSearchDataInformation.ChangedContentId = ProductTabInformation.Product.Id;
                        messagingService.QueueSearchableDataModifiedContent(modifiedContentSearchDataInformation);
                    }
                }
            }
            catch (VerticalPlatform.Core.Data.DataException de)
            {
                // The message names the product, so an empty name gives "Product '' save failed.".
                ProductTabInformation.SaveErrorMessage = "Product '" + Product.Name + "' save failed.";
                Log.Error(de);
            }
            return success;
        }

        /// <summary>
        /// Turns negative ids into 0 in the collections below: locations, vendor prices and their
        /// locations, URLs and their locations, action URLs and their locations, and display
        /// statuses. Ids of zero or more are left as they are. It then derives Product.Enabled from
        /// the date parameters.
        /// </summary>
        public static void PrepareDataForSave()
        {
            foreach (ContentLocation contentLocation in ModifiedLocations)
            {
                if (contentLocation.Id < 0)
                {
                    contentLocation.Id = 0;
                }
            }
            foreach (ProductVendorInformation productVendorInformation in ProductVendorList)
            {
                foreach (ProductVendorPriceInformation productVendorPriceInformation in productVendorInformation.PriceInformations)
                {
                    if (productVendorPriceInformation.Price.Id < 0)
                    {
                        productVendorPriceInformation.Price.Id = 0;
                    }
                    foreach (ContentLocation contentLocation in productVendorPriceInformation.UpdatedLocations)
                    {
                        if (contentLocation.Id < 0)
                        {
                            contentLocation.Id = 0;
                        }
                    }
                }
            }
            foreach (ProductUrlInformation productUrlInformation in UrlInformationList)
            {
                if (productUrlInformation.Url.Id < 0)
                {
                    productUrlInformation.Url.Id = 0;
                }
                foreach (ContentLocation contentLocation in productUrlInformation.ModifiedLocations)
                {
                    if (contentLocation.Id < 0)
                    {
                        contentLocation.Id = 0;
                    }
                }
            }
            foreach (ContentActionUrlInformation contentActionUrlInformation in ContentActionUrlInformationList)
            {
                foreach (ActionUrlInformation actionUrlInformation in contentActionUrlInformation.ActionUrlInformationList)
                {
                    if (actionUrlInformation.ActionUrl.Id < 0)
                    {
                        actionUrlInformation.ActionUrl.Id = 0;
                    }
                    foreach (ContentLocation contentLocation in actionUrlInformation.UpdatedLocations)
                    {
                        if (contentLocation.Id < 0)
                        {
                            contentLocation.Id = 0;
                        }
                    }
                }
            }

            foreach (ProductDisplayStatus status in ProductDisplayStatusList)
            {
                if (status.Id < 0)
                {
                    status.Id = 0;
                }
            }

            // Begin product date parameter logic
            // If before start date, product is !Enabled
            // If after end date, product is !Enabled
            // A disabled product gets an out of stock parameter set to the current time

            ProductParameter productStartDateParameter = ProductParameterList.FirstOrDefault(pp => pp.ParameterType == ParameterType.ProductStartDate);
            ProductParameter productEndDateParameter = ProductParameterList.FirstOrDefault(pp => pp.ParameterType == ParameterType.ProductEndDate);

            // Both dates stay DateTime.MinValue when absent or unparseable, and the combined check
            // below relies on that to know whether both were given.
            DateTime startDate = DateTime.MinValue;
            DateTime endDate = DateTime.MinValue;
            DateTime currentDate = DateTime.Now;
            // Start date alone: the product is enabled once the start is reached; for example, a
            // start tomorrow gives Enabled false.
            if (productStartDateParameter != null && DateTime.TryParse(productStartDateParameter.ParameterValue, out startDate))
            {
                Product.Enabled = !(currentDate < startDate);
            }

            //Check the product availability against the specified end date
            if (productEndDateParameter != null && DateTime.TryParse(productEndDateParameter.ParameterValue, out endDate))
            {
                // End date alone: the product is enabled while the end lies ahead, and an end
                // equal to the current time disables it.
                Product.Enabled = !(endDate <= currentDate);
            }
            // Checks to make sure that the product should be available based on the start/end date parameters, if specified
            if (startDate != DateTime.MinValue && endDate != DateTime.MinValue)
            {
                // With both dates, this overrides the two results above. A start yesterday and an
                // end tomorrow gives true; a start tomorrow gives false. With neither date,
                // Enabled keeps whatever value it had before.
                Product.Enabled = startDate <= currentDate && currentDate < endDate;
            }

            // Any product disabled at this point, whether by the dates or already disabled, gets
            // an out-of-stock parameter. The parameter is created if missing and stamped with the
            // current time in invariant-culture format, and this repeats on every save while the
            // product stays disabled.
            if (!Product.Enabled)
            {
                ProductParameter productOutofStockParameter = ProductParameterList.FirstOrDefault(pp => pp.ParameterType == ParameterType.ProductOutOfStock);
                if (productOutofStockParameter == null)
                {
                    productOutofStockParameter = new ProductParameter();
                    productOutofStockParameter.ParameterType = ParameterType.ProductOutOfStock;
                    ProductParameterList.Add(productOutofStockParameter);
                }
                productOutofStockParameter.ParameterValue =
                    DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // End product date parameter logic
        }

        /// <summary>
        /// Returns true as soon as one entry in ProductVendorList is marked manufacturer, and false
        /// for an empty list.
        /// </summary>
        public static bool IsManufacturerAddedForAllVendors()
        {
            foreach (ProductVendorInformation productVendorInformation in ProductVendorList)
            {
                if (productVendorInformation.ProductVendor.IsManufacturer)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the shared content location session state and this class's four keys. The next
        /// ProductTabInformation read then creates a new empty object.
        /// </summary>
        public static void ClearSessionVariables()
        {
            ContentLocations.ClearContentLocationSessionVariables();
            HttpContext.Current.Session[ProductInformationSessionKey] = null;
            HttpContext.Current.Session[SelectedMenuTabSessionKey] = null;
            HttpContext.Current.Session[TempImagePathSessionKey] = null;
            HttpContext.Current.Session[ImageResizeStatusSessionKey] = null;
        }

        #region Shortcut Properties

        /// <summary>
        /// These shortcuts all pass through ProductTabInformation, so each read creates the session
        /// object if it is missing. The setters replace the member on the stored object.
        /// </summary>
        public static VerticalPlatform.Core.Data.Entities.Product Product
        {
            get
            {
                return ProductTabInformation.Product;
            }
        }

        public static VerticalPlatform.Core.Data.Collections.ProductCategoryInformationCollection ProductCategoryInformationList
        {
            get
            {
                return ProductTabInformation.ProductCategoryInformationList;
            }
        }

        public static FixedUrl FixedUrl
        {
            get
            {
                return ProductTabInformation.FixedUrl;
            }
            set
            {
                ProductTabInformation.FixedUrl = value;
            }
        }

        public static ProductParameterCollection ProductParameterList
        {
            get
            {
                return ProductTabInformation.ProductParameterList;
            }
        }

        public static VerticalPlatform.Core.Data.Collections.SpecificationInformationCollection CurrentSpecificationInformation
        {
            get
            {
                return ProductTabInformation.CurrentSpecificationInformation;
            }
        }

        public static ProductVendorInformationCollection ProductVendorList
        {
            get
            {
                return ProductTabInformation.ProductVendorList;
            }
        }

        public static ModelInformationCollection ModelInformationList
        {
            get
            {
                return ProductTabInformation.ModelInformationList;
            }
        }

        public static ProductToProductInformationCollection ProductToProductList
        {
            get
            {
                return ProductTabInformation.ProductToProductList;
            }
        }

        public static ActionContentInformationCollection ProductActionContentInformationCollection
        {
            get
            {
                return ProductTabInformation.ProductActionContentInformationCollection;
            }
            set
            {
                ProductTabInformation.ProductActionContentInformationCollection = value;
            }
        }

        public static bool DeleteActionContents
        {
            get
            {
                return ProductTabInformation.DeleteActionContent;
            }
            set
            {
                ProductTabInformation.DeleteActionContent = value;
            }
        }

        public static ProductUrlInformationCollection UrlInformationList
        {
            get
            {
                return ProductTabInformation.ProductUrlInformationList;
            }
        }

        public static ProductDisplayStatusCollection ProductDisplayStatusList
        {
            get
            {
                return ProductTabInformation.ProductDisplayStatusList;
            }
        }

        public static ContentActionUrlInformationCollection ContentActionUrlInformationList
        {
            get
            {
                return ProductTabInformation.ContentActionUrlInformationList;
            }
        }

        /// <summary>
        /// The setter swaps the whole collection, and Validate and PrepareDataForSave then read the
        /// new one.
        /// </summary>
        public static ContentLocationCollection ModifiedLocations
        {
            get
            {
                return ProductTabInformation.ModifiedLocations;
            }
            set
            {
                ProductTabInformation.ModifiedLocations = value;
            }
        }

        public static ContentLocationCollection DeletedLocations
        {
            get
            {
                return ProductTabInformation.DeletedLocations;
            }
        }

        public static ContentMetadata Metadata
        {
            get
            {
                return ProductTabInformation.Metadata;
            }
            set
            {
                ProductTabInformation.Metadata = value;
            }
        }

        public static ContentMetadataPageCollection ContentMetadataPageCollection
        {
            get
            {
                return ProductTabInformation.ContentMetadataPageCollection;
            }
        }
        #endregion Shortcut Properties

        /// <summary>
        /// Appends to the session collection without clearing it, so it relies on Load having reset
        /// the session first.
        /// </summary>
        private static void LoadProductLeadActionLocations(Int32 productId)
        {
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            ContentService contentService = ServiceFactory.CreateService<ContentService>();
            LocationService locationService = ServiceFactory.CreateService<LocationService>();

            // For each lead action location stored for the product, attaches the content locations
            // stored under the ContentLeadActionLocation type with that entry's id, then adds the
            // pair to the session collection.
            productService.GetLeadActionLocationCollectionByContentTypeContentId(ContentType.Product, productId)
                .ToList()
                .ForEach((lal) =>
                {
                    ContentLeadActionLocationInformation contentLeadActionLocationInformation =
                        new ContentLeadActionLocationInformation();
                    contentLeadActionLocationInformation.ContentLeadActionLocation = lal;

                    contentLeadActionLocationInformation.ContentLocations = locationService.GetContentLocations(ContentType.ContentLeadActionLocation, lal.Id);

                    ProductLeadActionLocationInformation.Add(contentLeadActionLocationInformation);
                });
        }
    }
}
