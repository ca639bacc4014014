/*
 * Keeps a category being edited in the ASP.NET session so admin pages can read and change it
 * across requests, then writes it back through the platform services. Load clears the session keys
 * and stores one CategoryTabInformation, fetched for an existing id or built empty for a new one.
 * Most properties here read through that object, so they throw NullReferenceException until Load
 * has run. Validate returns error text for guided browse groups and matrix column widths. Save
 * writes the category in one TransactionScope, then uploads the category image and queues a search
 * message after the scope ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Web;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.VpMediaServiceReference;

namespace EvlaRix.ModuleAdmin.Category
{
    public static class CategoryInfoModel
    {
        /// <summary>
        /// Session key for the whole tab state; ClearSessionVariables sets it to null, which makes
        /// every property that reads through CategoryTabInfo fail until Load runs again.
        /// </summary>
        private const string CategoryInfoSessionKey = "EvlaRix.ModuleAdmin.Category.CategoryInfoModel.CategoryInfo";

        /// <summary>
        /// Holds the temporary upload file name of the category image; ClearSessionVariables clears
        /// it.
        /// </summary>
        private const string CategoryImageNameSessionKey = "EvlaRix.ModuleAdmin.Vendors.CategoryInfoModel.CategoryImageName";

        /// <summary>
        /// Holds the resize flag passed with the category image upload; ClearSessionVariables
        /// clears it.
        /// </summary>
        private const string CategoryImageResizeStatusSessionKey = "EvlaRix.ModuleAdmin.Vendors.CategoryInfoModel.CategoryImageResizeStatus";

        /// <summary>
        /// Holds temporary fixed guided browse image names. ClearSessionVariables does not clear
        /// it; Save resets it after the image uploads.
        /// </summary>
        private const string FixedGuidedBrowseImageNameCollection = "EvlaRix.ModuleAdmin.Category.CategoryInfoModel.FixedGuidedBrowseImageCollection";

        /// <summary>
        /// The "as" cast yields null when nothing is stored or the stored object has another type;
        /// every delegating property below then throws on access.
        /// </summary>
        public static CategoryTabInformation CategoryTabInfo
        {
            get { return HttpContext.Current.Session[CategoryInfoSessionKey] as CategoryTabInformation; }
            set { HttpContext.Current.Session[CategoryInfoSessionKey] = value; }
        }

        /// <summary>
        /// Reads as false when nothing is stored; SaveCategoryImage passes this value to the media
        /// upload.
        /// </summary>
        public static bool ImageResizeStatus
        {
            get
            {
                if (HttpContext.Current.Session[CategoryImageResizeStatusSessionKey] != null)
                {
                    return (bool)HttpContext.Current.Session[CategoryImageResizeStatusSessionKey];
                }

                return false;
            }

            set { HttpContext.Current.Session[CategoryImageResizeStatusSessionKey] = value; }
        }

        public static ContentMetadataPageCollection ContentMetadataPageCollection
        {
            get { return CategoryTabInfo.ContentMetadataPageCollection; }
        }

        /// <summary>
        /// Reads as an empty string when unset, and SaveCategoryImage skips the upload in that
        /// case.
        /// </summary>
        public static string CategoryImageName
        {
            get
            {
                var categoryImageName = string.Empty;

                if (HttpContext.Current.Session[CategoryImageNameSessionKey] != null)
                {
                    categoryImageName = HttpContext.Current.Session[CategoryImageNameSessionKey].ToString();
                }

                return categoryImageName;
            }

            set { HttpContext.Current.Session[CategoryImageNameSessionKey] = value; }
        }

        public static VerticalPlatform.Core.Data.Entities.Category Category
        {
            get { return CategoryTabInfo.Category; }
            set { CategoryTabInfo.Category = value; }
        }

        public static CategoryBranch CategoryBranch
        {
            get { return CategoryTabInfo.CategoryBranch; }
            set { CategoryTabInfo.CategoryBranch = value; }
        }

        public static FixedUrlInformation FixedUrlInformation
        {
            get { return CategoryTabInfo.FixedUrlInformation; }
        }

        /// <summary>
        /// Read-only here; Load sets it from its parentId argument, and Save passes it to
        /// SaveFixedUrl and SaveCategoryTabInformation.
        /// </summary>
        public static int ParentCategoryId
        {
            get { return CategoryTabInfo.ParentCategoryId; }
        }

        public static int TrunkCategoryId
        {
            get { return CategoryTabInfo.TrunkCategoryId; }
        }

        public static int GrandparentCategoryId
        {
            get { return CategoryTabInfo.GrandparentCategoryId; }
        }

        public static ContentMetadata Metadata
        {
            get { return CategoryTabInfo.Metadata; }
            set { CategoryTabInfo.Metadata = value; }
        }

        /// <summary>
        /// Load always resets this to false.
        /// </summary>
        public static bool Cloned
        {
            get { return CategoryTabInfo.Cloned; }
            set { CategoryTabInfo.Cloned = value; }
        }

        /// <summary>
        /// Save forces this to false for a new category (Id 0). After the transaction, a true value
        /// queues a search-data message for products affected by this category.
        /// </summary>
        public static bool SearchContentModified
        {
            get { return CategoryTabInfo.SearchContentModified; }
            set { CategoryTabInfo.SearchContentModified = value; }
        }

        public static CategoryParameterCollection Parameters
        {
            get { return CategoryTabInfo.Parameters; }
        }

        public static CategorySearchGroupInformationCollection SearchGroups
        {
            get { return CategoryTabInfo.SearchGroups; }
        }

        public static SpecificationInformationCollection Specifications
        {
            get { return CategoryTabInfo.Specifications; }
        }

        public static ContentToContentCollection Associations
        {
            get { return CategoryTabInfo.Associations; }
        }

        public static ContentToContentCollection NewAssociations
        {
            get { return CategoryTabInfo.NewAssociations; }
        }

        public static ContentToContentCollection DeletedAssociations
        {
            get { return CategoryTabInfo.DeletedAssociations; }
        }

        public static CategorySearchAspectInformationCollection SearchAspects
        {
            get { return CategoryTabInfo.SearchAspects; }
        }

        public static ProductCompletenessFactorCollection CompletenessFactors
        {
            get { return CategoryTabInfo.CompletenessFactors; }
        }

        public static GuidedBrowseInformationCollection GuidedBrowses
        {
            get { return CategoryTabInfo.GuidedBrowses; }
        }

        public static FixedGuidedBrowseInformationCollection FixedGuidedBrowses
        {
            get { return CategoryTabInfo.FixedGuidedBrowses; }
        }

        public static Url CategoryUrl
        {
            get { return CategoryTabInfo.CategoryUrl; }
            set { CategoryTabInfo.CategoryUrl = value; }
        }

        public static FixedGuidedBrowseCollection FixedGuidedBrowseCollection
        {
            get { return CategoryTabInfo.FixedGuidedBrowseCollection; }
            set { CategoryTabInfo.FixedGuidedBrowseCollection = value; }
        }

        public static Dictionary<int, List<FixedGuidedBrowseProductDirectorySetting>> ProductDirectoryMapping
        {
            get { return CategoryTabInfo.ProductDirectoryMapping; }
            set { CategoryTabInfo.ProductDirectoryMapping = value; }
        }

        /// <summary>
        /// Created lazily: a null value in the session, including one set through this setter, is
        /// replaced by a new empty dictionary on the next read. Keys are temporary fixed guided
        /// browse ids, and values are temporary file names read by SaveFixedGuidedBrowseImage.
        /// </summary>
        public static Dictionary<int, string> FixedGuidedBrowseImageCollection
        {
            get
            {
                if (HttpContext.Current.Session[FixedGuidedBrowseImageNameCollection] == null)
                {
                    HttpContext.Current.Session[FixedGuidedBrowseImageNameCollection] = new Dictionary<int, string>();
                }
                return (Dictionary<int, string>)HttpContext.Current.Session[FixedGuidedBrowseImageNameCollection];
            }
            set { HttpContext.Current.Session[FixedGuidedBrowseImageNameCollection] = value; }
        }

        public static CategorySearchOptionCollection CategorySearchOptions
        {
            get { return CategoryTabInfo.CategorySearchOptions; }
        }

        /// <summary>
        /// Starts an edit session. A positive categoryId loads the stored tab data and its page
        /// metadata; zero or a negative id builds an empty tab with a blank branch and fixed URL
        /// info. For example, Load(0, 5, 1, 2) prepares a new category under parent 5 with trunk 1
        /// and grandparent 2.
        /// </summary>
        public static void Load(int categoryId, int parentId, int trunkCategoryId, int grandparentCategoryId)
        {
            // Clearing first keeps an image name or resize flag from a previously edited category
            // from being uploaded against this one.
            ClearSessionVariables();

            CategoryTabInformation categoryTabInformation = null;

            if (categoryId > 0)
            {
                var categoryService = ServiceFactory.CreateService<CategoryService>();
                categoryTabInformation = categoryService.GetCategoryTabInformation(categoryId, parentId);
                var pageService = ServiceFactory.CreateService<PageService>();
                // Page-level metadata rows are appended to the collection the category service
                // returned, so the collection must be non-null here.
                categoryTabInformation.ContentMetadataPageCollection.AddRange(pageService.GetPageContentMetadataList(categoryId, (int)ContentType.Category));
            }
            else
            {
                categoryTabInformation = new CategoryTabInformation();
                categoryTabInformation.CategoryBranch = new CategoryBranch();
                categoryTabInformation.FixedUrlInformation = new FixedUrlInformation();
            }

            // Metadata is created only when the service returned none, or for every new category.
            // A new category's metadata keeps its default ContentId until Save persists it.
            if (categoryTabInformation.Metadata == null)
            {
                categoryTabInformation.Metadata = new ContentMetadata();

                if (categoryId > 0)
                {
                    categoryTabInformation.Metadata.ContentId = categoryId;
                }

                categoryTabInformation.Metadata.ContentType = ContentType.Category;
            }

            // These hierarchy ids come only from the caller, not from the loaded data, and Save
            // later passes them to the service calls.
            categoryTabInformation.ParentCategoryId = parentId;
            categoryTabInformation.TrunkCategoryId = trunkCategoryId;
            categoryTabInformation.GrandparentCategoryId = grandparentCategoryId;
            categoryTabInformation.Cloned = false;

            CategoryTabInfo = categoryTabInformation;
        }

        /// <summary>
        /// Returns an empty string when nothing fails. Each fixed guided browse with problems adds
        /// one line naming it and listing all of its problems, and the width check adds at most one
        /// further line.
        /// </summary>
        public static string Validate()
        {
            var errors = new StringBuilder();
            var searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

            foreach (var fgb in FixedGuidedBrowses)
            {
                var groupErrors = new StringBuilder();
                if (fgb.PrimarySearchGroups.Count == 0)
                {
                    groupErrors.Append("At least one primary group is required. ");
                }

                // Counts across the browse's whole GuidedBrowseSearchGroups collection, so two
                // alphabetical indexes on different levels also fail.
                if (fgb.GuidedBrowseSearchGroups.Count(x => x.GuidedBrowseSearchGroup.ListType == ListType.AlphabeticalIndex) > 1)
                {
                    groupErrors.Append("Cannot have more than single Alphabetical Index. ");
                }

                if (fgb.PrimarySearchGroups.Count(x => x.GuidedBrowseSearchGroup.ListType == ListType.AlphabeticalIndex) > 0 &&
                    fgb.PrimarySearchGroups.Count(x => x.GuidedBrowseSearchGroup.ListType == ListType.SearchOptionList) > 0)
                {
                    groupErrors.Append("Primary level cannot have both Alphabetical Index and Search Option List groups. ");
                }

                if (fgb.SecondarySearchGroups.Count(x => x.GuidedBrowseSearchGroup.ListType == ListType.AlphabeticalIndex) > 0 &&
                    fgb.SecondarySearchGroups.Count(x => x.GuidedBrowseSearchGroup.ListType == ListType.SearchOptionList) > 0)
                {
                    groupErrors.Append("Secondary level cannot have both Alphabetical Index and Search Option List groups. ");
                }

                // For example, with no alphabetical index on the primary or secondary level and a
                // None level whose first group is a search option list, this error is added. An
                // empty None level never triggers it.
                if (fgb.PrimarySearchGroups.Count(x => x.GuidedBrowseSearchGroup.ListType == ListType.AlphabeticalIndex) == 0 &&
                    fgb.SecondarySearchGroups.Count(x => x.GuidedBrowseSearchGroup.ListType == ListType.AlphabeticalIndex) == 0 &&
                    fgb.NoneSearchGroups.Count > 0 &&
                    fgb.NoneSearchGroups[0].GuidedBrowseSearchGroup.ListType != ListType.AlphabeticalIndex)
                {
                    groupErrors.Append("First group of None level should be a Alphabetical Index when Primary or Secondary levels doesn't have an alphabetical index. ");
                }

                // groupErrors only ever receives non-blank messages, so this is true exactly when
                // at least one rule above failed.
                if (!string.IsNullOrWhiteSpace(groupErrors.ToString()))
                {
                    errors.AppendLine("Errors in Fixed Guided Browse named '" + fgb.FixedGuidedBrowse.Name + "' - " + groupErrors.ToString());
                }
            }

            // Sums CssWidth of specifications that are both ShowInMatrix and Enabled, plus search
            // groups whose display options include ShowInMatrix. For example, specifications of 30
            // and 40 plus a search group of 35 give 105, which fails; 30 + 40 + 30 gives exactly
            // 100 and passes.
            var totalWidth = Specifications
                .Where(spec => spec.CategorySpecificationType.ShowInMatrix && spec.CategorySpecificationType.Enabled)
                .Select(spec => spec.CategorySpecificationType.CssWidth).ToList()
                .Sum() + CategoryTabInfo.SearchGroups
                .Where(searchGroupInfo => searchCategoryService.IsCategorySearchGroupDisplayOptionEnabled(searchGroupInfo.CategorySearchGroup.DisplayOptions, CategorySearchGroupDisplayOption.ShowInMatrix))
                .Select(searchGroupInfo => searchGroupInfo.CategorySearchGroup.CssWidth)
                .ToList().Sum();
            if (totalWidth < 0 || totalWidth > 100)
            {
                errors.AppendLine("Total column width of enabled and show in matrix enabled specifications and search groups should be between 0% and 100%");
            }

            return errors.ToString();
        }

        /// <summary>
        /// Every database write sits inside the TransactionScope. If any call throws, Complete is
        /// skipped and disposing the scope rolls the writes back. When Category is null, the scope
        /// completes with no writes. The category image upload and the search message run only
        /// after the scope has been disposed.
        /// </summary>
        public static void Save()
        {
            var categoryService = ServiceFactory.CreateService<CategoryService>();

            using (var txScope = new TransactionScope())
            {
                if (Category != null)
                {
                    // This mapping is passed to SaveCategoryFixedGuidedBrowses and later read as a
                    // map from each fixed guided browse's Id to the temporary id that keys
                    // FixedGuidedBrowseImageCollection.
                    var temporaryAndFixedGBIdMapping = new Dictionary<int, int>();
                    VerticalPlatform.Core.Data.Entities.Category existingCategory = null;
                    bool categoryAlreadyHasMetadata = false;

                    // The stored copy is fetched before SaveCategory overwrites it, so the sort
                    // order and URL checks below compare against the state before this edit.
                    if (Category.Id == 0)
                    {
                        SearchContentModified = false;
                    }
                    else
                    {
                        existingCategory = categoryService.GetById(Category.Id);
                    }

                    // Checked before SaveCategoryMetadata, so metadata that had no Id beforehand
                    // gets its Id copied into the page metadata rows afterwards.
                    if (Metadata.Id > 0)
                    {
                        categoryAlreadyHasMetadata = true;
                    }

                    categoryService.SaveCategory(Category);

                    // For a new category, existingCategory is null and the comparison is always
                    // true, so a new product category is always reordered with a previous order of
                    // int.MaxValue. For example, an existing order of 3 changed to 1 calls
                    // ReOrderCategory(id, 1, 3).
                    if ((Category.Type == CategoryType.Product && existingCategory?.SortOrder != Category.SortOrder))
                    {
                        var sortOrderBeforeCategoryWasPersisted = existingCategory?.SortOrder ?? int.MaxValue;
                        categoryService.ReOrderCategory(Category.Id, Category.SortOrder, sortOrderBeforeCategoryWasPersisted);
                    }

                    // These calls run after SaveCategory, so a new category already carries the Id
                    // they need.
                    categoryService.SaveFixedUrl(Category, FixedUrlInformation, AdminContext.Current.Site.Id, ParentCategoryId, TrunkCategoryId, GrandparentCategoryId, CategorySearchOptions);

                    categoryService.SaveCategoryTabInformation(ParentCategoryId, Category, CategoryBranch);

                    categoryService.SaveCategoryMetadata(Category, Metadata);
                    // Runs after SaveCategoryMetadata so that Metadata.Id holds the value it has
                    // after that call.
                    if (!categoryAlreadyHasMetadata)
                    {
                        SetPageContentMetatagId();
                    }

                    categoryService.ChangeCategoryHierarchyUsingFixedGuidedBrowseData(Category, Parameters, FixedGuidedBrowses);
                    categoryService.SaveCategoryPageContentMetadata(ContentMetadataPageCollection);
                    categoryService.SaveCategorySpecifications(Category, Specifications);
                    categoryService.SaveCategoryAssociations(Category, Associations, DeletedAssociations);
                    categoryService.SaveCategoryParameters(Category, Parameters);
                    categoryService.SaveCategorySearchGroups(Category, SearchGroups);
                    categoryService.SaveCategorySearchAspects(Category, SearchAspects);
                    categoryService.SaveCategoryGuidedBrowses(Category, GuidedBrowses);
                    categoryService.SaveCategoryFixedGuidedBrowses(Category, FixedGuidedBrowses, temporaryAndFixedGBIdMapping);
                    categoryService.SaveCategoryProductCompletenessFactors(Category, CompletenessFactors);
                    // Receives the snapshot taken before SaveCategory so it can tell whether the
                    // category previously had a URL.
                    SaveCategoryUrl(existingCategory);

                    foreach (var fixedGuidedBrowse in FixedGuidedBrowses)
                    {
                        // Only browses whose HasImage parameter equals the exact string "True"
                        // upload an image. The mapping indexer throws KeyNotFoundException if a
                        // browse's Id has no entry, and that rolls back the transaction.
                        var hasImageParameter = fixedGuidedBrowse.ContentParameters.FirstOrDefault(cp => cp.ContentParameterType == "FixedGuidedBrowse.HasImage");
                        if (hasImageParameter != null && hasImageParameter.ContentParameterValue == "True")
                        {
                            var temporaryId = temporaryAndFixedGBIdMapping[fixedGuidedBrowse.FixedGuidedBrowse.Id];
                            SaveFixedGuidedBrowseImage(temporaryId, fixedGuidedBrowse.FixedGuidedBrowse.Id);
                        }
                    }

                    // Setting null discards the temporary image names; the next read creates a new
                    // empty dictionary.
                    FixedGuidedBrowseImageCollection = null;

                    if (Category.AutoGenerated)
                    {
                        categoryService.SaveCategorySearchOptions(Category, CategorySearchOptions);
                    }
                }

                txScope.Complete();
            }

            // Runs outside the transaction, so a failed upload does not undo the committed
            // category. It does nothing when no image name is stored.
            SaveCategoryImage();

            var messagingService = ServiceFactory.CreateService<MessagingService>();

            if (SearchContentModified)
            {
                var modifiedSearchContent = new ModifiedSearchContentDataInformation();
                modifiedSearchContent.AffectedContentType = ContentType.Product;
                modifiedSearchContent.ChangedContentType = ContentType.Category;
                modifiedSearchContent.ChangedContentId = Category.Id;
                messagingService.QueueSearchableDataModifiedContent(modifiedSearchContent);
            }
        }

        /// <summary>
        /// Points every page metadata row at the category metadata Id. Save calls it only when that
        /// metadata was first created during the save.
        /// </summary>
        private static void SetPageContentMetatagId()
        {
            foreach (var item in ContentMetadataPageCollection)
            {
                item.ContentMetadataId = Metadata.Id;
            }
        }

        /// <summary>
        /// With a URL in the tab data, saves it and links it to the category only if the category
        /// has no UrlId yet. Without one, deletes the URL the stored category had and saves the
        /// category with UrlId cleared. For a new category, or one that never had a URL, nothing
        /// happens.
        /// </summary>
        private static void SaveCategoryUrl(VerticalPlatform.Core.Data.Entities.Category existingCategory)
        {
            var categoryService = ServiceFactory.CreateService<CategoryService>();
            var urlService = ServiceFactory.CreateService<UrlService>();

            if (CategoryUrl != null)
            {
                urlService.SaveUrl(CategoryUrl);

                if (!Category.UrlId.HasValue)
                {
                    Category.UrlId = CategoryUrl.Id;
                    categoryService.SaveCategoryOnly(Category);
                }
            }
            else
            {
                if (existingCategory?.UrlId.HasValue == true)
                {
                    urlService.DeleteUrl((int)existingCategory.UrlId);
                    Category.UrlId = null;
                    categoryService.SaveCategoryWithExternalUrl(Category, existingCategory);
                }
            }
        }

        /// <summary>
        /// Loads manual associations only for a saved category whose association list is still
        /// empty, so repeated calls do not add the same rows twice.
        /// </summary>
        public static void LoadAssociations()
        {
            if (Category.Id > 0 && Associations.Count == 0)
            {
                var contentService = ServiceFactory.CreateService<ContentService>();
                Associations.AddRange(contentService.GetContentToContentByContentTypesAssociatedContentId(ContentType.Manual, ContentType.Category, Category.Id));
            }
        }

        /// <summary>
        /// Clears only the tab state, the image name and the resize flag; the fixed guided browse
        /// image dictionary is left as it is.
        /// </summary>
        public static void ClearSessionVariables()
        {
            HttpContext.Current.Session[CategoryInfoSessionKey] = null;
            HttpContext.Current.Session[CategoryImageNameSessionKey] = null;
            HttpContext.Current.Session[CategoryImageResizeStatusSessionKey] = null;
        }

        /// <summary>
        /// Reads the temporary upload by its session name, sends it to the media service under the
        /// category's Id with the stored resize flag, then deletes the temporary file. It must run
        /// after the category is saved so a new category has an Id.
        /// </summary>
        public static void SaveCategoryImage()
        {
            if (!string.IsNullOrEmpty(CategoryImageName))
            {
                var imageResizeStatus = ImageResizeStatus;
                var categoryImageContents = FileUploadHelper.GetTemporaryFileContents(CategoryImageName);
                using (var mediaService = new VpMediaService { AuthenticationValue = new Authentication { Token = Configuration.GetMediaSiteAuthToken() } })
                {
                    mediaService.UploadContentImage(AdminContext.Current.Site.Code, (int)ContentType.Category, CategoryTabInfo.Category.Id, categoryImageContents, imageResizeStatus);
                }

                FileUploadHelper.DeleteTemporaryFile(CategoryImageName);
            }
        }

        /// <summary>
        /// Does nothing when the temporary id has no stored image. Otherwise it uploads the same
        /// bytes twice: once as the browse's content image without resizing, and once named by the
        /// browse id with the default extension at thumbnail size. The local MediaService only
        /// provides that extension. The temporary file is deleted afterwards.
        /// </summary>
        public static void SaveFixedGuidedBrowseImage(int temporaryId, int fixedGuidedBrowseId)
        {
            var mediaService = ServiceFactory.CreateService<MediaService>();
            if (FixedGuidedBrowseImageCollection.ContainsKey(temporaryId))
            {
                var imageContents = FileUploadHelper.GetTemporaryFileContents(FixedGuidedBrowseImageCollection[temporaryId]);
                using (var vpMediaService = new VpMediaService { AuthenticationValue = new Authentication { Token = Configuration.GetMediaSiteAuthToken() } })
                {
                    vpMediaService.UploadContentImage(AdminContext.Current.Site.Code, (int)ContentType.FixedGuidedBrowse, fixedGuidedBrowseId, imageContents, false);
                    vpMediaService.UploadContentImageWithFileNameExtensionAndSizes(AdminContext.Current.Site.Code, (int)ContentType.FixedGuidedBrowse, imageContents, fixedGuidedBrowseId.ToString(), mediaService.DefaultImageExtension, new[] { (int)ImageSize.Thumbnail });
                }

                FileUploadHelper.DeleteTemporaryFile(FixedGuidedBrowseImageCollection[temporaryId]);
            }
        }
    }
}
