/*
 * Keeps the vendor being edited in the admin vendor tabs in the ASP.NET session, and saves it.
 * Load clears this class's session keys and builds one VendorTabInformation. For an existing
 * vendor it is fetched; for a new one it is seeded with a default region and a currency location.
 * Nearly all static properties read and write through that one session object, so Load must run
 * before them. Save validates, resets negative ids in Prep and writes every vendor part in one
 * transaction. Then it uploads the image, saves child vendors and queues background messages for
 * search and product updates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Web;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.VpMediaServiceReference;
using VerticalPlatform.Admin.Web;
using System.Transactions;
using VerticalPlatform.Core.Web.Dto.Vendor;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Vendors
{
    using Contact = VerticalPlatform.Core.Data.Entities.Contact;

    /// <summary>
    /// All state lives in the current request's session, so every member needs HttpContext.Current
    /// with a session available.
    /// </summary>
    public static class VendorInfoModel
    {
        /// <summary>
        /// These three keys are the only session entries this class writes, and
        /// ClearSessionVariables resets all of them to null.
        /// </summary>
        private const string VendorInfoSessionKey = "EvlaRix.ModuleAdmin.Vendors.VendorInfoModel.VendorInfo";
        private const string VendorImageNameSessionKey = "EvlaRix.ModuleAdmin.Vendors.VendorInfoModel.VendorImageName";
        private const string ResizeVendorImageSessionKey = "EvlaRix.ModuleAdmin.Vendors.VendorInfoModel.ResizeVendorImage";
        /// <summary>
        /// Used only by Save, which passes it to SaveVendorAssociations.
        /// </summary>
        private const int BatchSize = 100;

        #region Properties

        /// <summary>
        /// Returns null when nothing is stored under the key or the stored object is not a
        /// VendorTabInformation, because of the "as" cast.
        /// </summary>
        public static VendorTabInformation VendorTabInfo
        {
            get { return HttpContext.Current.Session[VendorInfoSessionKey] as VendorTabInformation; }
            set { HttpContext.Current.Session[VendorInfoSessionKey] = value; }
        }

        public static string VendorImageName
        {
            get
            {
                // An unset key yields an empty string, which makes SaveVendorImage skip the
                // upload.
                var name = string.Empty;
                if (HttpContext.Current.Session[VendorImageNameSessionKey] != null)
                    name = HttpContext.Current.Session[VendorImageNameSessionKey].ToString();

                return name;
            }
            set { HttpContext.Current.Session[VendorImageNameSessionKey] = value; }
        }

        public static bool ResizeVendorImage
        {
            get
            {
                // Defaults to false when unset; Convert.ToBoolean with the invariant culture turns
                // the stored value back into a bool.
                var resize = false;
                if (HttpContext.Current.Session[ResizeVendorImageSessionKey] != null)
                    resize = Convert.ToBoolean(HttpContext.Current.Session[ResizeVendorImageSessionKey], CultureInfo.InvariantCulture);

                return resize;
            }
            set { HttpContext.Current.Session[ResizeVendorImageSessionKey] = value; }
        }

        /// <summary>
        /// This and the other pass-through properties dereference VendorTabInfo without a null
        /// check, so each throws NullReferenceException until Load has stored a model.
        /// </summary>
        public static bool ModifyVendorProductStatuses
        {
            get { return VendorTabInfo.ModifyVendorProductStatuses; }
            set { VendorTabInfo.ModifyVendorProductStatuses = value; }
        }

        public static bool DisableChildVendors
        {
            get { return VendorTabInfo.DisableChildVendors; }
            set { VendorTabInfo.DisableChildVendors = value; }
        }

        public static bool UpdateAllProductsLocation
        {
            get { return VendorTabInfo.UpdateAllProductsLocation; }
            set { VendorTabInfo.UpdateAllProductsLocation = value; }
        }

        public static bool UpdateAllProductsCurrency
        {
            get { return VendorTabInfo.UpdateAllProductsCurrency; }
            set { VendorTabInfo.UpdateAllProductsCurrency = value; }
        }

        public static Vendor Vendor
        {
            get { return VendorTabInfo.Vendor; }
            set { VendorTabInfo.Vendor = value; }
        }

        /// <summary>
        /// The read-only collection properties hand out the live collections of the session model,
        /// so edits made through them are what Save later persists.
        /// </summary>
        public static AdminUserToVendorCollection AdminUserToVendors
        {
            get { return VendorTabInfo.AdminUserToVendors; }
        }

        public static FixedUrl FixedUrl
        {
            get { return VendorTabInfo.FixedUrl; }
        }

        public static ContactInformationCollection ContactInformationList
        {
            get { return VendorTabInfo.ContactInformationList; }
        }

        public static VendorParameterCollection ParameterList
        {
            get { return VendorTabInfo.ParameterList; }
        }

        public static SpecificationCollection SpecificationList
        {
            get { return VendorTabInfo.SpecificationList; }
        }

        public static VendorToContentAssociationCollection AssociationList
        {
            get { return VendorTabInfo.ContentAssociationList; }
        }

        public static ContentLocationCollection ModifiedLocationList
        {
            get { return VendorTabInfo.ModifiedLocations; }
        }

        public static ContentLocationCollection DeletedLocationList
        {
            get { return VendorTabInfo.DeletedLocations; }
        }

        public static List<int> ChildVendorList
        {
            get { return VendorTabInfo.ChildVendorList; }
        }

        public static List<int> RemovedChildVendorList
        {
            get { return VendorTabInfo.RemovedChildVendorList; }
        }

        public static bool ArticleSearchContentModified
        {
            get { return VendorTabInfo.ArticleSearchContentModified; }
            set { VendorTabInfo.ArticleSearchContentModified = value; }
        }

        public static bool ProductSearchContentModified
        {
            get { return VendorTabInfo.ProductSearchContentModified; }
            set { VendorTabInfo.ProductSearchContentModified = value; }
        }

        public static IList<int> ModifiedChildVendors
        {
            get { return VendorTabInfo.ModifiedChildVendors; }
        }

        public static ContentMetadata Metadata
        {
            get { return VendorTabInfo.Metadata; }
            set { VendorTabInfo.Metadata = value; }
        }

        public static ContentToContentCollection VendorTopTenContent
        {
            get { return VendorTabInfo.VendorTopTenContent; }
        }

        #endregion

        public static void Load(int vendorId)
        {
            // Clearing first drops any image name or resize flag left from a vendor edited earlier
            // in the session, so they cannot be uploaded against this vendor. If loading throws,
            // the session is left cleared, because the model is only stored at the end.
            ClearSessionVariables();

            VendorTabInformation model = null;
            var productService = ServiceFactory.CreateService<ProductService>();
            // Only positive ids are fetched for the current admin site; 0 or a negative id builds
            // a new vendor model.
            if (vendorId > 0)
            {
                model = productService.GetVendorTabInformation(vendorId, AdminContext.Current.Site.Id);
                var contentService = ServiceFactory.CreateService<ContentService>();
                // Metadata is looked up by the vendor content type and id and may come back null,
                // which the check below handles.
                model.Metadata = contentService.GetContentMetadata((int)ContentType.Vendors, vendorId);
            }
            else
            {
                model = new VendorTabInformation();
                var locationService = ServiceFactory.CreateService<LocationService>();
                //The default region is assigned so that the vendor associated products will not be disabled due to not having any locations assigned to the vendor.
                var vendorCountryLocation = new ContentLocation()
                {
                    ContentType = ContentType.Vendors,
                    LocationId = locationService.GetDefaultRegion().Id,
                    LocationType = LocationType.Region,
                    Enabled = true
                };
                model.ModifiedLocations.Add(vendorCountryLocation);

                // A new vendor also starts with one enabled currency location: the country found
                // by ISO code "US" paired with the service's default currency. Both lookups must
                // return an object, because their Id is read directly.
                var vendorCurrencyLocation = new VendorCurrencyLocation();
                var usCountry = locationService.GetCountryByIsoCode("US");
                var dolalrCurrency = productService.GetDefaultCurrency();
                vendorCurrencyLocation.LocationId = usCountry.Id;
                vendorCurrencyLocation.LocationType = LocationType.Country;
                vendorCurrencyLocation.CurrencyId = dolalrCurrency.Id;
                vendorCurrencyLocation.Enabled = true;
                model.ModifiedCurrencyLocations.Add(vendorCurrencyLocation);
            }

            //Creating default content metadata object when it is null 
            if (model.Metadata == null)
            {
                model.Metadata = new ContentMetadata();
            }
            // The model is stored only after it is fully built, so the pass-through properties
            // never see a half-filled object.
            VendorTabInfo = model;
        }

        public static void Prep()
        {
            // A contact information row without a Contact gets a new enabled contact of the vendor
            // entity type, so each row has one for SaveVendorContactInformations.
            foreach (var contactInformation in ContactInformationList)
            {
                if (contactInformation.Contact == null)
                {
                    contactInformation.Contact = new Contact();
                    contactInformation.Contact.ContactEntityTypeId = ContactEntityType.Vendor;
                    contactInformation.Contact.Enabled = true;
                }

                foreach (var location in contactInformation.ModifiedLocations)
                {
                    // A negative Id on a row is changed to 0 before Save calls the services; an Id
                    // of 0 or above is left unchanged.
                    if (location.Id < 0)
                        location.Id = 0;
                }
            }

            // The same id rule is applied to vendor locations, currency locations and every nested
            // list of each settings template below.
            foreach (var location in ModifiedLocationList)
            {
                if (location.Id < 0)
                    location.Id = 0;
            }

            foreach (var vendorCurrencyLocation in ModifiedCurrencyLocationList)
            {
                if (vendorCurrencyLocation.Id < 0)
                    vendorCurrencyLocation.Id = 0;
            }

            foreach (var vendorSettingsTemplateInformation in ModifiedVendorSettingsTemplateInformationList)
            {
                // VendorSettingsTemplate is read here without a null check, so each template entry
                // must carry one by the time Prep runs.
                if (vendorSettingsTemplateInformation.VendorSettingsTemplate.Id < 0)
                    vendorSettingsTemplateInformation.VendorSettingsTemplate.Id = 0;

                foreach (var vendorSettingsTemplateCategory in vendorSettingsTemplateInformation.ModifiedCategories)
                {
                    if (vendorSettingsTemplateCategory.Id < 0)
                        vendorSettingsTemplateCategory.Id = 0;
                }

                foreach (var location in vendorSettingsTemplateInformation.ModifiedLocations)
                {
                    if (location.Id < 0)
                        location.Id = 0;
                }

                foreach (var vendorSettingsTemplateCurrencyLocation in vendorSettingsTemplateInformation.ModifiedCurrencyLocations)
                {
                    foreach (var location in vendorSettingsTemplateCurrencyLocation.UpdatedLocations)
                    {
                        if (location.Id < 0)
                            location.Id = 0;
                    }

                    if (vendorSettingsTemplateCurrencyLocation.VendorSettingsTemplateCurrency.Id < 0)
                        vendorSettingsTemplateCurrencyLocation.VendorSettingsTemplateCurrency.Id = 0;
                }

                foreach (var actionContentInformation in vendorSettingsTemplateInformation.ModifiedActionContentInformationList)
                {
                    // ActionContent may be null, so only entries that have one are changed, and
                    // here the field reset is ContentId rather than Id.
                    if (actionContentInformation.ActionContent != null && actionContentInformation.ActionContent.ContentId < 0)
                        actionContentInformation.ActionContent.ContentId = 0;
                }
            }
        }

        public static bool Validate()
        {
            // All three checks run even after one fails, so the warning lists every problem. For
            // example, no parameters and no locations gives both texts in one message.
            bool valid = true;

            var message = new StringBuilder();

            if (ParameterList.Count == 0)
            {
                message.Append("Please set vendor parameters. ");
                valid = false;
            }

            if (ModifiedLocationList.Count == 0)
            {
                message.Append("Please set vendor locations.");
                valid = false;
            }

            // Fails if any settings template has no modified locations; an empty template list
            // passes this check.
            if (ModifiedVendorSettingsTemplateInformationList.Where(ml => !ml.ModifiedLocations.Any()).Any())
            {
                message.Append("Please set locations in all vendor settings templates.");
                valid = false;
            }

            // Only the failure warning is set here; the success message comes from Save.
            if (!valid)
                NotifyHelper.SetMessage(message.ToString(), "warning");

            return valid;
        }

        public static void SaveVendorImage()
        {
            if (!string.IsNullOrEmpty(VendorImageName))
            {
                var resizeImage = ResizeVendorImage;
                // The image bytes are read back from the temporary upload by the name stored in
                // the session.
                var contents = FileUploadHelper.GetTemporaryFileContents(VendorImageName);
                // The media service client carries the configured auth token and is disposed by
                // the using block after the single upload.
                using (var service = new VpMediaService()
                {
                    AuthenticationValue = new Authentication()
                    {
                        Token = Configuration.GetMediaSiteAuthToken()
                    }
                })
                {
                    // The image is filed under the current site code, the vendor content type and
                    // the vendor id, so Vendor.Id must already be set; Save calls this only after
                    // SaveVendor.
                    service.UploadContentImage(AdminContext.Current.Site.Code, (int)ContentType.Vendors, VendorTabInfo.Vendor.Id, contents, resizeImage);
                }
                // The temporary file is deleted only after the upload returns; if the upload
                // throws, it stays.
                FileUploadHelper.DeleteTemporaryFile(VendorImageName);
            }
        }

        public static void SaveChildVendors()
        {
            var productService = ServiceFactory.CreateService<ProductService>();
            // Both the child vendor ids to keep and those removed are passed as comma-separated
            // strings built from the two session lists.
            productService.SaveChildVendorsList(Vendor.Id, StringHelper.GetCommaSeparatedString(ChildVendorList, x => x), StringHelper.GetCommaSeparatedString(RemovedChildVendorList, x => x));
        }

        public static void ClearSessionVariables()
        {
            // Setting the keys to null makes VendorTabInfo return null and the image name and
            // resize getters fall back to their defaults.
            HttpContext.Current.Session[VendorInfoSessionKey] = null;
            HttpContext.Current.Session[VendorImageNameSessionKey] = null;
            HttpContext.Current.Session[ResizeVendorImageSessionKey] = null;
        }

        public static VendorProductCounts ProductSummary
        {
            get
            {
                return VendorTabInfo.ProductSummary;
            }
        }

        public static bool Save()
        {
            // Stays false when Validate fails, and then nothing is written; Validate has already
            // shown the warning.
            bool valid = false;
            if (Validate())
            {
                var message = new StringBuilder();
                // Prep must run after validation and before the service calls, so no negative ids
                // reach them.
                Prep();
                var productService = ServiceFactory.CreateService<ProductService>();

                var originalVendor = default(Vendor);
                // For an existing vendor the stored copy is read before any write, so
                // UpdateCategoryHierarchy gets the old values to compare with; a new vendor passes
                // null.
                if (VendorTabInfo.Vendor.Id > 0)
                {
                    originalVendor = productService.GetVendor(VendorTabInfo.Vendor.Id);
                }
                else
                {
                    // For a new vendor both search flags are cleared, so no article or product
                    // search messages are queued for it below.
                    VendorTabInfo.ArticleSearchContentModified = false;
                    VendorTabInfo.ProductSearchContentModified = false;
                }

                // All database writes share one TransactionScope. If any call throws before
                // Complete, none of them commit.
                using (var transactionScope = new TransactionScope())
                {
                    productService.SaveVendor(VendorTabInfo.Vendor);
                    productService.SaveVendorFixedUrl(VendorTabInfo.Vendor, VendorTabInfo.FixedUrl);
                    productService.SaveVendorSpecifications(VendorTabInfo.Vendor, VendorTabInfo.SpecificationList);
                    productService.SaveVendorParameters(VendorTabInfo.Vendor, VendorTabInfo.ParameterList);
                    productService.SaveVendorAssociations(VendorTabInfo.Vendor, VendorTabInfo.ContentAssociationList, BatchSize);
                    productService.SaveAdminUserToVendorAssociations(VendorTabInfo.Vendor, VendorTabInfo.AdminUserToVendors);
                    productService.SaveVendorContactInformations(VendorTabInfo.Vendor, VendorTabInfo.ContactInformationList);
                    productService.SaveVendorLocations(VendorTabInfo.Vendor, VendorTabInfo.ModifiedLocations, VendorTabInfo.DeletedLocations, VendorTabInfo.UpdateAllProductsLocation);
                    productService.SaveVendorCurrencyLocations(VendorTabInfo.Vendor.Id, VendorTabInfo.ModifiedCurrencyLocations);
                    // Currency locations are pushed to the vendor's products only when the flag is
                    // set; the vendor's own currency locations were saved just above either way.
                    if (VendorTabInfo.UpdateAllProductsCurrency)
                    {
                        productService.SaveVendorCurrencyLocationToProducts(VendorTabInfo.Vendor.Id, VendorTabInfo.ModifiedCurrencyLocations, AdminContext.Current.Site.Id);
                    }
                    productService.SaveVendorOfficeSetupInformation(AdminContext.Current.Site.Id, VendorTabInfo.Vendor.Id, VendorTabInfo.ModifiedOfficeSetups);
                    productService.UpdateCategoryHierarchy(originalVendor, VendorTabInfo.Vendor);
                    productService.DisableChildVendors(VendorTabInfo.Vendor, VendorTabInfo.DisableChildVendors);
                    productService.SaveVendorMetadata(VendorTabInfo.Metadata, VendorTabInfo.Vendor);
                    productService.SaveVendorSettingsTemplateInformationList(VendorTabInfo.Vendor.Id, AdminContext.Current.Site.Id, VendorTabInfo.ModifiedVendorSettingsTemplateInformationList);
                    // Complete marks the scope so that disposing it at the end of the using block
                    // commits.
                    transactionScope.Complete();
                }
                // The image upload and child vendor save run after the commit and outside the
                // scope. If they throw, the vendor data stays saved, but Save ends before setting
                // the success message.
                SaveVendorImage();
                SaveChildVendors();
                message.Append("Vendor information saved successfully.");
                var messagingService = ServiceFactory.CreateService<VerticalPlatform.Core.Services.MessagingService>();
                if (VendorTabInfo.ArticleSearchContentModified == true)
                {
                    var modifiedSearchContentDataInformation = new ModifiedSearchContentDataInformation();
                    modifiedSearchContentDataInformation.AffectedContentType = ContentType.Articles;
                    modifiedSearchContentDataInformation.ChangedContentType = ContentType.Vendors;
                    modifiedSearchContentDataInformation.ChangedContentId = VendorTabInfo.Vendor.Id;
                    messagingService.QueueSearchableDataModifiedContent(modifiedSearchContentDataInformation);
                }

                if (VendorTabInfo.ModifyVendorProductStatuses == true)
                {
                    // Counts the vendor's products whose enabled status is the opposite of the
                    // vendor's. Example: the vendor was just disabled, so enabled products are
                    // counted. With 800 of them and a configured maximum of 500 the change is
                    // queued; with 300 it runs at once.
                    var vendorAssociatedProductCount = productService.GetProductCountByEnabledStatusVendorId(VendorTabInfo.Vendor.Id, !VendorTabInfo.Vendor.Enabled);

                    if (vendorAssociatedProductCount > Configuration.ToggleVendorAssociatedProductMaxCount)
                    {
                        var toggleVendorEnabledStatusInformation = new ToggleVendorEnabledStatusInformation();
                        toggleVendorEnabledStatusInformation.EnableVendor = VendorTabInfo.Vendor.Enabled;
                        toggleVendorEnabledStatusInformation.VendorId = VendorTabInfo.Vendor.Id;
                        messagingService.QueueToggleVendorAssociatedProductEnabledStatusMessage(toggleVendorEnabledStatusInformation);
                        message.Append("Command to update vendor associated product enabled status has been added to the scheduler queue.");
                    }
                    else
                    {
                        productService.UpdateProductCategoryEnabledStatusByVendorEnabledStatus(VendorTabInfo.Vendor.Id, VendorTabInfo.Vendor.Enabled, null, null);
                    }
                }

                if (VendorTabInfo.ProductSearchContentModified == true)
                {
                    var modifiedSearchContentDataInformation = new ModifiedSearchContentDataInformation();
                    modifiedSearchContentDataInformation.AffectedContentType = ContentType.Products;
                    modifiedSearchContentDataInformation.ChangedContentType = ContentType.Vendors;
                    modifiedSearchContentDataInformation.ChangedContentId = VendorTabInfo.Vendor.Id;
                    messagingService.QueueSearchableDataModifiedContent(modifiedSearchContentDataInformation);
                }

                // Each modified child vendor gets its own product search message, keyed by the
                // child vendor's id.
                if (VendorTabInfo.ModifiedChildVendors.Count > 0)
                {
                    foreach (var childVendorId in VendorTabInfo.ModifiedChildVendors)
                    {
                        var modifiedSearchContentDataInformation = new ModifiedSearchContentDataInformation();
                        modifiedSearchContentDataInformation.AffectedContentType = ContentType.Products;
                        modifiedSearchContentDataInformation.ChangedContentType = ContentType.Vendors;
                        modifiedSearchContentDataInformation.ChangedContentId = childVendorId;
                        messagingService.QueueSearchableDataModifiedContent(modifiedSearchContentDataInformation);
                    }
                }

                foreach (var vendorToContentAssociation in VendorTabInfo.ContentAssociationList)
                {
                    // Only article associations marked AssociateAllVendorProducts queue a message;
                    // other content types are skipped.
                    if (vendorToContentAssociation.AssociateAllVendorProducts && vendorToContentAssociation.ContentToContent.ContentType == ContentType.Articles)
                    {
                        messagingService.QueueAssociateVendorAllProductsToArticle(vendorToContentAssociation.ContentToContent);
                    }
                }

                // The null check and Any test mean the queue notice below is appended only when at
                // least one template asks for a product update.
                if (VendorTabInfo.ModifiedVendorSettingsTemplateInformationList != null && VendorTabInfo.ModifiedVendorSettingsTemplateInformationList.Any(x => x.UpdateAllProducts))
                {
                    foreach (var vendorSettingsTemplateInformation in VendorTabInfo.ModifiedVendorSettingsTemplateInformationList)
                    {
                        if (vendorSettingsTemplateInformation.UpdateAllProducts)
                        {
                            var updateAllProductsWithVendorSettingsTemplateInformation = new UpdateAllProductsWithVendorSettingsTemplateInformation();
                            if (vendorSettingsTemplateInformation.VendorSettingsTemplate != null)
                            {
                                // When the template is null, the message keeps its default
                                // template id.
                                updateAllProductsWithVendorSettingsTemplateInformation.VendorSettingsTemplateId = vendorSettingsTemplateInformation.VendorSettingsTemplate.Id;
                            }
                            messagingService.QueueUpdateAllProductsWithVendorSettingsTemplateInformation(updateAllProductsWithVendorSettingsTemplateInformation);
                            // Clearing the flag stops a second Save in the same session from
                            // queueing the same template again.
                            vendorSettingsTemplateInformation.UpdateAllProducts = false;
                        }
                    }
                    // One notice is appended however many templates were queued.
                    message.Append("Command to update products with vendor settings template(s) has been added to the scheduler queue.");
                }

                valid = true;
                // The ok message combines the success text with any queue notices appended above.
                NotifyHelper.SetMessage(message.ToString(), "ok");
            }
            return valid;
        }

        public static VendorLeadCountCollection LeadSummary
        {
            // The setter replaces the summary object in the session model; it is not saved by
            // Save.
            get { return VendorTabInfo.LeadSummary; }
            set { VendorTabInfo.LeadSummary = value; }
        }

        public static VendorArticleCountCollection ArticleSummary
        {
            get { return VendorTabInfo.ArticleSummary; }
            set { VendorTabInfo.ArticleSummary = value; }
        }

        public static VendorCurrencyLocationCollection ModifiedCurrencyLocationList
        {
            get { return VendorTabInfo.ModifiedCurrencyLocations; }
        }

        public static VendorOfficeSetupCollection ModifiedOfficeSetupList
        {
            get { return VendorTabInfo.ModifiedOfficeSetups; }
        }

        public static VendorSettingsTemplateInformationCollection ModifiedVendorSettingsTemplateInformationList
        {
            get { return VendorTabInfo.ModifiedVendorSettingsTemplateInformationList; }
        }

        public static ContentToContentCollection ManualProductCategories
        {
            get { return VendorTabInfo.ManualProductCategories; }
        }

        public static VendorParameter GetVendorParameter(ParameterType parameterType)
        {
            // Works as get-or-create: a missing parameter type is created enabled and added to
            // ParameterList. Even a read therefore adds an entry, which raises ParameterList.Count
            // from 0 to 1 and lets Validate's parameter check pass.
            var parameter = ParameterList.FirstOrDefault(p => p.ParameterType == parameterType);
            if (parameter == null)
            {
                parameter = new VendorParameter();
                parameter.ParameterType = parameterType;
                parameter.Enabled = true;
                ParameterList.Add(parameter);
            }
            return parameter;
        }

        public static ContentToContent GetContentToContentByAssociatedId(ContentToContentCollection contentToContentCollection, int contentId)
        {
            var contentToContent = default(ContentToContent);
            // Returns the first entry whose AssociatedContentId matches, or null when the
            // collection is empty or nothing matches; a null collection throws when Count is read.
            if (contentToContentCollection.Count > 0)
            {
                contentToContent = contentToContentCollection.FirstOrDefault(a => a.AssociatedContentId == contentId);
            }
            return contentToContent;
        }
    }
}
