/*
 * Builds the application-relative ("~/") addresses of the admin and platform pages, plus a few
 * page-relative popup addresses, by joining a fixed page path with query-string pairs. The keys
 * come either from the constants at the top of the class or from literals written inline. Most
 * members only build strings and share no state; the void Show methods instead pass an address to
 * HttpContext.Current.Response.Redirect, so they only work inside a request. Optional arguments
 * decide which pairs are written and whether a pair opens with '?' or '&', so each builder keeps
 * its own query order. GetCampaignHandlerUrl is the one member that reads data: it asks the site
 * service for the site and its primary HTTP alias to form an absolute address.
 */
using System;

using VerticalPlatform.Core.Data.Entities;
using System.Globalization;
using System.Web;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace EvlaRix
{
    /// <summary>
    /// a helper class used to generate links used in navigation between different pages
    /// </summary>
    public static class Navigation
    {
        /// <summary>
        /// param id used to pass lead type id from one page to another
        /// </summary>        
        internal const string LeadTypeId = "ltid";

        /// <summary>
        /// Query key for a category id. GetCategoryListUrl writes the parent category id under this
        /// key, while the category insert and category tab builders pair it with
        /// ParentCategoryIdParam for the category itself.
        /// </summary>
        public const string CategoryIdParam = "catid";

        /// <summary>
        /// Query key for the parent category id, written by the category edit, category tab and
        /// associate/orphan category builders.
        /// </summary>
        public const string ParentCategoryIdParam = "pcatid";

        /// <summary>
        /// Query key that the associate-subcategory and orphan-category popup addresses use for
        /// their first pair, ahead of ParentCategoryIdParam.
        /// </summary>
        public const string AssociateParentCategoryId = "apcid";      

        /// <summary>
        /// param id used to pass product id from one page to another
        /// </summary>
        public const string ProductIdParam = "pid";

        /// <summary>
        /// param id used to pass product category id from one page to another
        /// </summary>
        public const string ProductCategoryIdParam = "pcid";

        /// <summary>
        /// param id used to pass specification type id from one page to another
        /// </summary>
        public const string ProductSpecificationTypeParam = "stid";

        /// <summary>
        /// Query key for a vendor id. GetSponsoredProductBulkUpdatePageUrl writes the same text as
        /// a literal instead of using this constant, so changing the constant would not change that
        /// address.
        /// </summary>
        public const string VendorIdParam = "vid";


        /// <summary>
        /// Appended only with the value "1", and only when the caller's isAssociatedWithOrphaned
        /// flag is true; when the flag is false the key is absent rather than set to 0.
        /// </summary>
        public const string IsAssociateOrphanedCategoryParam = "isoc";

        /// <summary>
        /// Query key added by ShowSiteSpecificPageAdd to the same AddPage address that
        /// ShowNewPageAddPage uses without it.
        /// </summary>
        public const string SiteSpecificPageParam = "sspg";

        public const string OptionIdParam = "optId";

        /// <summary>
        /// Grandparent and trunk keys complete the four-level ancestry (trunk, grandparent, parent,
        /// category) that the category insert and category tab builders carry.
        /// </summary>
        public const string GrandParentCategoryIdParam = "gpcatid";

        public const string TrunkCategoryIdParam = "tcatid";

        /// <summary>
        /// Query key for the numeric ContentType of the fields being designed; both
        /// GetFieldDesignerUrl overloads write it, and the one-argument overload writes nothing
        /// else.
        /// </summary>
        internal const string FieldContentTypeId = "fctid";

        internal const string ModuleName = "module";

        internal const string ModuleSettingId = "msi";

        /// <summary>
        /// ContentTypeId and ContentId travel as a pair: the numeric value of a ContentType enum
        /// member and the id of the item of that type. For example, the product edit builders pass
        /// ContentType.Product together with the product id.
        /// </summary>
        public const string ContentTypeId = "ctid";
        public const string ContentId = "cid";
        /// <summary>
        /// Query key for the lead form designer's logged-in flag, which GetLeadFormDesignerPageUrl
        /// always writes as lowercase "true" or "false".
        /// </summary>
        public const string ForLoggedInUser = "fliu";
        #region Catalog

        /// <summary>
        /// redirects to the product list of a category
        /// </summary>
        public static void ShowProductListPage(int categoryId)
        {
            // Only the category id is passed; the vendor, page and tab pairs that the other
            // product list builders write are absent.
            string productListUrl =
                string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}", CategoryIdParam, categoryId);
            // The single-argument Redirect ends the current response, so statements after a call
            // to this method in the calling page do not run.
            HttpContext.Current.Response.Redirect(productListUrl);
        }

        public static string GetProductsListPageUrl(int categoryId, int vendorId,int? currentPageNumber, int tabControlvalue = 0)
        {
            string productListUrl = string.Empty;    
            // A page number of 0 leaves the page pair out. Any other value, including null (a null
            // int? does not equal 0), takes the else branch, where string.Format writes null as an
            // empty value, giving "pageInd=". Example: categoryId 5, vendorId 7, page 0 and tab 0
            // give "~/ModuleAdmin/Product/ProductList.aspx?catid=5&vid=7&pltab=0".
            if (currentPageNumber == 0)
            {
                productListUrl =
                    string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}&{2}={3}", CategoryIdParam, categoryId, VendorIdParam, vendorId);
            }
            else
            {
                productListUrl =
                string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}&{2}={3}&{4}={5}", CategoryIdParam, categoryId, VendorIdParam, vendorId, "pageInd", currentPageNumber);
            }
            // The tab pair is appended after either branch, so every URL from this method ends
            // with "pltab".
            string tabControladdParam = string.Format("&{0}={1}", "pltab", tabControlvalue);
            productListUrl += tabControladdParam;

            return productListUrl;
        }

        public static string GetProductsListPageUrlWithSearch(int categoryId, int vendorId,int searchProductId,int searchCategoryId, int searchVendorId, string searchProductName, string searchCatalogNumber,int currentPageNumber, string sortBy, string sortOrder, int tabControlvalue = 0)
        {
            string productListUrl = string.Empty;
            // The four branches cover the four combinations of the two text filters. The product
            // name is written as "schpname" and the catalog number as "catnum", each only when
            // non-empty. The id filters, the page index and both sort values are always written; a
            // null sortBy or sortOrder becomes an empty value.
            if (String.IsNullOrEmpty(searchProductName) && String.IsNullOrEmpty(searchCatalogNumber))
            {
                productListUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}", CategoryIdParam, categoryId, VendorIdParam, vendorId, "schpid", searchProductId, "scatid", searchCategoryId, "schvenid", searchVendorId, "pageInd", currentPageNumber,"sortby",sortBy,"sortorder",sortOrder);
            }
            else if (String.IsNullOrEmpty(searchCatalogNumber))
            {
                // Name only: "schpname" sits between "schvenid" and "pageInd".
                productListUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}&{16}={17}", CategoryIdParam, categoryId, VendorIdParam, vendorId, "schpid", searchProductId, "scatid", searchCategoryId, "schvenid", searchVendorId, "schpname", searchProductName, "pageInd", currentPageNumber, "sortby", sortBy, "sortorder", sortOrder);
            }
            else if (String.IsNullOrEmpty(searchProductName))
            {
                // Catalog number only: "catnum" takes the position that "schpname" has in the
                // branch above.
                productListUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}&{16}={17}", CategoryIdParam, categoryId, VendorIdParam, vendorId, "schpid", searchProductId, "scatid", searchCategoryId, "schvenid", searchVendorId, "catnum", searchCatalogNumber, "pageInd", currentPageNumber, "sortby", sortBy, "sortorder", sortOrder);
            }
            else
            {
                // Both filters are set, so "schpname" comes first and "catnum" follows it.
                productListUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}&{16}={17}&{18}={19}", CategoryIdParam, categoryId, VendorIdParam, vendorId, "schpid", searchProductId, "scatid", searchCategoryId, "schvenid", searchVendorId, "schpname", searchProductName, "catnum", searchCatalogNumber, "pageInd", currentPageNumber, "sortby", sortBy, "sortorder", sortOrder);
            }
            // Appended after all branches so the tab value is always the last pair; for example,
            // sortOrder "asc" and tab 2 end the URL with "&sortorder=asc&pltab=2".
            string tabControladdParam = string.Format("&{0}={1}", "pltab", tabControlvalue);
            productListUrl += tabControladdParam;

            return productListUrl;
        }

        public static string GetArchiveProductsListPageSearchUrl(int categoryId, int vendorId, int searchProductId, string searchProductName, string searchCatalogNumber, int currentPageNumber, int tabControlValue)
        {
            string productListUrl = string.Empty;
           // The fixed part already ends with the tab pair, unlike the other list builders. It has
           // no search category, search vendor or sort pairs, and the text filters are appended
           // after it.
           productListUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductList.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}", CategoryIdParam, categoryId, VendorIdParam, vendorId, "schpid", searchProductId,"pageInd", currentPageNumber, "pltab", tabControlValue);
            // When both filters are non-empty, the name is appended before the number. Otherwise
            // at most one of the two is appended, and with neither set nothing is added. For
            // example, name "valve" with an empty number adds "&schpname=valve".
            if (!String.IsNullOrEmpty(searchProductName) && !String.IsNullOrEmpty(searchCatalogNumber))
            {
                string addParam = string.Format("&{0}={1}&{2}={3}", "schpname", searchProductName, "catnum", searchCatalogNumber);
                productListUrl += addParam;
                
            }
            else if (!String.IsNullOrEmpty(searchCatalogNumber))
            {
                string addParam = string.Format("&{0}={1}", "catnum", searchCatalogNumber);
                productListUrl += addParam;
            }
            else if (!String.IsNullOrEmpty(searchProductName))
            {
                string addParam = string.Format("&{0}={1}", "schpname", searchProductName);
                productListUrl += addParam;
            }

            return productListUrl;
        }

        #endregion

        public static string GetLeadTypePageUrl(VerticalPlatform.Core.Data.Entities.ContentType contentType, int contentId)
        {
            // The ContentType argument is written as its numeric value, not its name, under
            // ContentTypeId.
            string url = string.Format(CultureInfo.InvariantCulture, "~/Platform/Site/LeadTypeList.aspx?{0}={1}&{2}={3}", ContentTypeId, (int)contentType, ContentId, contentId);
            return url;
        }

        public static string GetLeadTypePageUrl()
        {
            // Without a content scope the list page gets no query string at all.
            return "~/Platform/Site/LeadTypeList.aspx";
        }

        #region Site

        public static void ShowCategoryList(int parentCategoryId)
        {
            // Builds through GetCategoryListUrl, so the parent id is sent under CategoryIdParam;
            // the redirect then ends the current response.
            string productListUrl = GetCategoryListUrl(parentCategoryId);
            HttpContext.Current.Response.Redirect(productListUrl);
        }

        public static string GetCategoryEditUrl(int trunkCategoryId, int grandParentCategoryId, int parentCategoryId, int categoryId)
        {
            // Edit form for an existing category: all four ids are written, parent first and trunk
            // last, regardless of the parameter order.
            string productListUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Category/CategoryInsert.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}", ParentCategoryIdParam, parentCategoryId, CategoryIdParam, categoryId,GrandParentCategoryIdParam,grandParentCategoryId,TrunkCategoryIdParam,trunkCategoryId);
            return productListUrl;
        }

        public static string GetCategoryEditUrl(int trunkCategoryId, int grandParentCategoryId, int parentCategoryId)
        {
            // Overload without a category id: the same insert page gets only the ancestry pairs,
            // so CategoryIdParam is absent from the query.
            string productListUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Category/CategoryInsert.aspx?{0}={1}&{2}={3}&{4}={5}", ParentCategoryIdParam, parentCategoryId,  GrandParentCategoryIdParam, grandParentCategoryId, TrunkCategoryIdParam, trunkCategoryId);
            return productListUrl;
        }

        public static string GetCategoryListUrl(int parentCategoryId)
        {
            // The parent id is written under CategoryIdParam ("catid"), not under
            // ParentCategoryIdParam.
            string productListUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Category/CategoryList.aspx?{0}={1}", CategoryIdParam, parentCategoryId);
            return productListUrl;
        }

        public static string GetSpecificationTypeEditUrl(int specificationTypeId)
        {
            // The specification type id goes under ProductSpecificationTypeParam ("stid").
            string productListUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Category/EditSpecificationType.aspx?{0}={1}", ProductSpecificationTypeParam, specificationTypeId);
            return productListUrl;
        }

        public static string ShowProductSpecificationTypes()
        {
            // Returns the list address rather than redirecting. With no format items,
            // string.Format returns the path text unchanged.
            string productListUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Category/SpecificationTypeList.aspx");
            return productListUrl;
        }


        
        #endregion

        #region Page

        public static string GetPageEditUrl(int pageId)
        {
            // The page id uses the literal key "pageid". ShowPageEditPage redirects to this same
            // address.
            string url = string.Format(CultureInfo.InvariantCulture, "~/Platform/EditPage.aspx?pageid={0}", pageId);
            return url;
        }

        public static void ShowNewPageAddPage()
        {
            HttpContext.Current.Response.Redirect("~/Platform/AddPage.aspx");
        }

        public static void ShowSiteSpecificPageAdd()
        {
            // Same AddPage address as ShowNewPageAddPage, followed by the SiteSpecificPageParam
            // pair exactly as the format text spells it.
            HttpContext.Current.Response.Redirect(String.Format(CultureInfo.InvariantCulture, "~/Platform/AddPage.aspx?{0}= true", SiteSpecificPageParam));
        }

        public static void ShowPageEditPage(int pageId)
        {
            // Reuses GetPageEditUrl, so the redirect target and the links built elsewhere stay
            // identical.
            HttpContext.Current.Response.Redirect(GetPageEditUrl(pageId));
        }

        public static void ShowPageList()
        {
            HttpContext.Current.Response.Redirect("~/Platform/PageList.aspx");
        }

        #endregion

        #region campaign

        public static string GetCampaignContentDataPageUrl(int campaignId)
        {
            // The campaign id travels under the literal key "cmpid", the same key that
            // GetCampaignHandlerUrl writes.
            return String.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/BulkEmail/AddEditCampaignContentData.aspx?{0}={1}", "cmpid", campaignId);
        }
        #endregion

        #region Product

        public static string GetProductEditPageUrl(int productId, int categoryId, int vendorId, int pageIndexParameter)
        {
            // The product id is written twice, as "prid" and as ContentId. ContentTypeId carries
            // the Product enum value formatted invariantly, so the edit page gets both its own id
            // and the generic content pair.
            string productEditPageUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}", "prid", productId, CategoryIdParam, categoryId,VendorIdParam,vendorId, "pageInd",pageIndexParameter,ContentId,productId,ContentTypeId,((int)ContentType.Product).ToString(CultureInfo.InvariantCulture));
            return productEditPageUrl;
        }

        public static string GetProductEditPageUrlForVendorDashboard(int productId, int categoryId, int vendorId, int pageIndexParameter, int dashboardVendorId)
        {
            // Same six pairs as GetProductEditPageUrl, in the same order, with "dshvid" for the
            // dashboard vendor appended at the end.
            string productEditPageUrlForVendorDashboard = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}", "prid", productId, CategoryIdParam, categoryId, VendorIdParam, vendorId, 
                "pageInd", pageIndexParameter, ContentId, productId, ContentTypeId, ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture),
                "dshvid", dashboardVendorId);
            return productEditPageUrlForVendorDashboard;
        }

        public static string GetProductEditPageUrl(int productId, int dashboardVendorId)
        {
            // Short form with only the product id and the dashboard vendor id; no
            // ContentTypeId/ContentId pair and no list context are written.
            string productEditPageUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}", "prid", productId, "dshvid", dashboardVendorId);
            return productEditPageUrl;
        }

        public static string GetProductEditPageUrlWithSearch(int productId, int categoryId, int vendorId, int searchProductId, int searchCategoryId, int searchVendorId, string searchProductName, string searchCatalogNumber, int pageIndexParameter)
        {
            string productEditPageUrl = string.Empty;
            // With neither text filter set, the URL is returned at once. The remaining branches
            // choose between name only, number only and both, as in
            // GetProductsListPageUrlWithSearch, but each ends with the ContentId/ContentTypeId
            // pair and carries no tab or sort pairs.
            if (String.IsNullOrEmpty(searchProductName) && String.IsNullOrEmpty(searchCatalogNumber))
            {
                productEditPageUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}&{16}={17}", 
                                        "prid", productId, CategoryIdParam, categoryId, VendorIdParam, vendorId, 
                                        "schpid", searchProductId, "scatid", searchCategoryId, 
                                        "schvenid", searchVendorId, "pageInd", pageIndexParameter, ContentId, productId, ContentTypeId, ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture));
                return productEditPageUrl;
            }

            // This is reached only when at least one filter is non-empty, so an empty catalog
            // number here means the product name is set.
            if (String.IsNullOrEmpty(searchCatalogNumber))
            {
                productEditPageUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}&{16}={17}&{18}={19}", "prid", productId, CategoryIdParam, categoryId, VendorIdParam, vendorId, "schpid", searchProductId, "scatid", searchCategoryId, "schvenid", searchVendorId, "schpname", searchProductName, "pageInd", pageIndexParameter, ContentId, productId, ContentTypeId, ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture));
            }
            else if (String.IsNullOrEmpty(searchProductName))
            {
                // The name is empty in this branch, so only the catalog number is written, in the
                // slot the name takes above.
                productEditPageUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}&{16}={17}&{18}={19}", "prid", productId, CategoryIdParam, categoryId, VendorIdParam, vendorId, "schpid", searchProductId, "scatid", searchCategoryId, "schvenid", searchVendorId, "catnum", searchCatalogNumber, "pageInd", pageIndexParameter, ContentId, productId, ContentTypeId, ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                                // Both filters are set: "schpname" precedes "catnum", followed by
                                // the page index and the content pair.
                                productEditPageUrl =
                                        string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}&{16}={17}&{18}={19}&{20}={21}", 
                                        "prid", productId, CategoryIdParam, categoryId, VendorIdParam, vendorId, 
                                        "schpid", searchProductId, "scatid", searchCategoryId, 
                                        "schvenid", searchVendorId, "schpname", searchProductName,
                                        "catnum",searchCatalogNumber, "pageInd", pageIndexParameter,
                                        ContentId, productId, ContentTypeId, ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture));
            }
            return productEditPageUrl;
        }

        #endregion

        #region VPE

        public static string GetVpEditUrl(int pageId)
        {
            // Graphical editor address for a page; it uses the key "pageid", as GetPageEditUrl
            // does.
            string url = string.Format(CultureInfo.InvariantCulture, "~/Platform/Enhancement/GraphicallyEditPage.aspx?pageid={0}", pageId);
            return url;
        }

        public static void ShowVpEditPage(int pageId)
        {
            // Redirects through GetVpEditUrl; the redirect ends the current response.
            HttpContext.Current.Response.Redirect(GetVpEditUrl(pageId));
        }

        #endregion

        #region Article

        public static string GetAssociateArticlePageUrl(int articleId)
        {
            // The article id goes under the literal key "aid", which the other article builders
            // also use.
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/AssociateArticle.aspx?{0}={1}", "aid", articleId);
            return url;
        }
        #endregion

        #region RFE

        public static string GetUserRegistrationFormDesignerUrl()
        {
            return "~/Platform/Site/RegistrationForm.aspx";
        }

        public static string GetFieldDesignerUrl(VerticalPlatform.Core.Data.Entities.ContentType fieldContentType, VerticalPlatform.Core.Data.Entities.ContentType contentType, int contentId, int leadTypeId)
        {
            // Writes four pairs in this order: the owner's numeric content type, the owner's
            // content id, the lead type id under LeadTypeId, and the numeric type of the fields
            // under FieldContentTypeId.
            string url = string.Format(CultureInfo.InvariantCulture, "~/Platform/Field.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}", ContentTypeId, (int)contentType, ContentId, contentId, LeadTypeId, leadTypeId, FieldContentTypeId, (int)fieldContentType);
            return url;
        }

        public static string GetFormServiceUrl()
        { 
            // Path of the form web service, returned as text for callers to resolve.
            return "~/Services/FormService.asmx";
        }

        #endregion

        #region Vendor

        public static string GetHomePageUrl()
        {
            return "~/Default.aspx";
        }

        public static string GetVendorListPageUrl()
        {
            string getVendorListUrl = "~/ModuleAdmin/Vendors/VendorList.aspx";
            return getVendorListUrl;
        }

        public static string GetEditVendorPageUrl(int vendorId)
        {
            // Vendor detail page keyed by VendorIdParam; GetVendorTabPageUrl produces the same
            // text by concatenation.
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Vendors/VendorInfo.aspx?{0}={1}", VendorIdParam, vendorId);
            return url;
        }

        public static string GetAddVendorPageUrl(int vendorId)
        {
            // The add page also receives a vendor id under the same key as the edit page.
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Vendors/AddVendor.aspx?{0}={1}", VendorIdParam, vendorId);
            return url;
        }

        public static string GetVendorTabPageUrl(int vendorId)
        {
            // Concatenation gives the same result as GetEditVendorPageUrl, for example
            // "~/ModuleAdmin/Vendors/VendorInfo.aspx?vid=12" for vendor 12.
            string url = "~/ModuleAdmin/Vendors/VendorInfo.aspx?" + VendorIdParam + "=" + vendorId;
            return url;
        }

        public static string GetSponsoredProductBulkUpdatePageUrl(int vendorId)
        {
            // Writes "vid" as a literal and formats the id without a culture argument.
            string sponsoredProductBulkUpdateUrl = string.Format("~/ModuleAdmin/Product/SponsoredProductBulkUpdate.aspx?vid={0}", vendorId);
            return sponsoredProductBulkUpdateUrl;
        }

        #endregion

        #region Category

        public static string GetCategoryTabPageUrl(int parentCategoryId, int categoryId, int trunkCategoryId, int grandparentCategoryId)
        {
            // The query is written in the order category, parent, grandparent, trunk, which
            // differs from the parameter order (parent, category, trunk, grandparent). All four
            // are ints, so arguments passed in the wrong order still compile and land under the
            // wrong keys.
            string categoryTabPageUrl = "~/ModuleAdmin/Category/CategoryInfo.aspx?" + CategoryIdParam + "=" + categoryId + "&" + ParentCategoryIdParam + "=" + parentCategoryId + "&" + GrandParentCategoryIdParam + "=" + grandparentCategoryId + "&" + TrunkCategoryIdParam + "=" + trunkCategoryId;
            return categoryTabPageUrl;
        }

        public static string GetCategoryTabPageUrlWithTab(int parentCategoryId, int categoryId, int trunkCategoryId, int grandparentCategoryId, int tabControlVal)
        {
            // Same four pairs as GetCategoryTabPageUrl, with "tabcontval" appended last to select
            // a tab.
            string categoryTabPageUrl = "~/ModuleAdmin/Category/CategoryInfo.aspx?" + CategoryIdParam + "=" + categoryId + "&" + ParentCategoryIdParam + "=" + parentCategoryId + "&" + GrandParentCategoryIdParam + "=" + grandparentCategoryId + "&" + TrunkCategoryIdParam + "=" + trunkCategoryId + "&" + "tabcontval" + "=" + tabControlVal;
            return categoryTabPageUrl;
        }
        #endregion

        #region Article

        public static string GetAddArticleTemplateUrl(int templateArticleId)
        {
            // The template article id goes under "aid", and "iat" is fixed to the lowercase text
            // "true".
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/AddArticle.aspx?{0}={1}&{2}={3}", "aid", templateArticleId, "iat", "true");
            return url;
        }

        public static string GetArticleTemplateListUrl()
        {
            // Same list page as GetArticleListUrl, narrowed by "iat=true".
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/ArticleList.aspx?{0}={1}", "iat","true");
            return url;
        }

        public static string GetArticleListUrl()
        {
            string url =  "~/ModuleAdmin/Article/ArticleList.aspx";
            
            return url;
        }

        public static string GetAddArticleSections(int? articleId, bool isArticleTemplate)
        {
            // A null articleId is formatted as an empty value, giving "aid=&iat=...".
            // string.Format writes the bool as "True" or "False" with a capital letter, unlike the
            // literal "true" in GetAddArticleTemplateUrl.
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/ArticleSections.aspx?{0}={1}&{2}={3}", "aid", articleId, "iat", isArticleTemplate);
            return url;
        }

        #endregion

        #region Error
        public static string GetErrorPageUrl()
        {
            string url = "~/Error.aspx";
            return url;
        }
        #endregion

        #region AddSitePage

        public static string GetAddSitePageUrl(int siteId)
        {
            // The site id goes under the literal key "sid".
            string url = string.Format(CultureInfo.InvariantCulture, "~/Platform/Site/AddSite.aspx?{0}={1}", "sid", siteId);
            return url;
        }

        #endregion

        #region ArticleListPage

        public static string GetArticleListPageUrl()
        {
            // Returns the same address as GetArticleListUrl.
            string url =  "~/ModuleAdmin/Article/ArticleList.aspx";
            return url;
        }

        #endregion

        #region AddArticle
        public static string GetAssociateArticlePageUrl(int articleId, VerticalPlatform.Core.Data.Entities.ContentType type)
        {
            // Page-relative address (no "~/"), so it resolves against the folder of the page that
            // uses it. The type is written as the enum member's name via ToString, not as its
            // number.
            string url =
                string.Format(CultureInfo.InvariantCulture, "AssociateArticlePopup.aspx?{0}={1}&{2}={3}", "aid",
                              articleId, "type", type.ToString());
            return url;
        }
        #endregion

        #region Category

        public static string GetAssociateSubCategoryPageUrl(int associateParentCategoryId, int parentCategoryId, bool isAssociatedWithOrphaned)
        {
            StringBuilder url = new StringBuilder();
            // Page-relative address; the associate parent id comes first, then the parent id.
            url.AppendFormat(CultureInfo.InvariantCulture,"AssociateSubcategory.aspx?{0}={1}&{2}={3}", AssociateParentCategoryId, associateParentCategoryId, ParentCategoryIdParam,parentCategoryId);

            // The orphan flag is added only when true, and always as "1".
            if (isAssociatedWithOrphaned)
            {
                url.AppendFormat("&{0}={1}", IsAssociateOrphanedCategoryParam, "1");
            }

            return url.ToString();
        }

        public static string GetOrphanCategoryPageUrl(int associateParentCategoryId, int parentCategoryId, bool isAssociatedWithOrphaned)
        {
            StringBuilder url = new StringBuilder();
            // Same query shape and orphan flag rule as GetAssociateSubCategoryPageUrl; only the
            // target page differs.
            url.AppendFormat(CultureInfo.InvariantCulture,"OrphanCategories.aspx?{0}={1}&{2}={3}", AssociateParentCategoryId, associateParentCategoryId, ParentCategoryIdParam, parentCategoryId);

            if (isAssociatedWithOrphaned)
            {
                url.AppendFormat("&{0}={1}", IsAssociateOrphanedCategoryParam, "1");
            }

            return url.ToString();
        }

        #endregion

        #region SearchCategory

        public static string GetSearchCategoryPageUrl(int categoryId, int searchCategoryId)
        {
            // The search category id uses "scatid", the same key that the product search builders
            // use for their category filter.
            string searchCategoryUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/SearchCategory/AddEditSearchCategory.aspx?{0}={1}&{2}={3}", CategoryIdParam, categoryId, "scatid", searchCategoryId);
            return searchCategoryUrl;
        }

        #endregion

        #region Lead

        public static string GetLeadMaintenancePageUrl(int vendorId)
        {
            // Lead maintenance and lead management both key the vendor by VendorIdParam.
            string leadMaintenanceUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Lead/LeadMaintenance.aspx?{0}={1}", VendorIdParam, vendorId);
            return leadMaintenanceUrl;
        }

        public static string GetLeadManagementPageUrl(int vendorId)
        {
            string leadManagementUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Lead/LeadManagement.aspx?{0}={1}", VendorIdParam, vendorId);
            return leadManagementUrl;
        }

        public static string GetLeadManagementPageUrl(int vendorId,int actionId)
        {
            // Adds the action id under "actid" after the vendor pair.
            string leadManagementUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Lead/LeadManagement.aspx?{0}={1}&{2}={3}", VendorIdParam, vendorId,"actid", actionId);
            return leadManagementUrl;
        }

        public static string GetLeadSummaryPageUrl(string url, int vendorId,int siteId)
        {
            // The caller's url is joined into the composite format text, so any '{' or '}' in it
            // is read as a format item and can make string.Format throw a FormatException. The
            // keys here are "vendorid" and "vpsiteid", not VendorIdParam.
            string leadSummaryPageUrl = string.Format(CultureInfo.InvariantCulture,url+"?{0}={1}&{2}={3}", "vendorid", vendorId,"vpsiteid",siteId);
            return leadSummaryPageUrl;
        }

        public static string GetVendorAnalyticsLandingPageUrl(int vendorId)
        {
            // Analytics landing page keyed by VendorIdParam.
            string vendorAnalyticsLandingPageUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Vendors/VendorAnalyticsLanding.aspx?{0}={1}", VendorIdParam, vendorId);
            return vendorAnalyticsLandingPageUrl;
        }

        #endregion

        #region template

        public static string GetProductTemplateUploadPageUrl(string fileName)
        {
            // The file name goes under "pxlt" exactly as given.
            string productTemplateUploadUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/ProductTemplateUpload.aspx?{0}={1}", "pxlt", fileName);
            return productTemplateUploadUrl;
        }

        #endregion

        #region GetSearchCategoryListPageUrl

        public static string GetSearchCategoryListPageUrl()
        {
            string searchCategoryListPageUrl = "~/ModuleAdmin/SearchCategory/SearchCategoryList.aspx";
            return searchCategoryListPageUrl;
        }


        public static string GetOptionListPageUrl()
        {
            string optionListPageUrl = "~/ModuleAdmin/SearchCategory/OptionList.aspx";
            return optionListPageUrl;
        }

        #endregion

        public static string GetLeadFormDesignerPageUrl(VerticalPlatform.Core.Data.Entities.ContentType contentType, int contentId, int leadTypeId, bool loggedInUser)
        {
            // The loggedInUser flag is converted with the invariant culture and then lowercased,
            // so the page receives "true" or "false" rather than the capitalised bool text.
            string leadFormDesignUrl = string.Format(CultureInfo.InvariantCulture, "~/Platform/Designer.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}", ContentTypeId, (int)contentType, ContentId, contentId, LeadTypeId, leadTypeId, ForLoggedInUser, loggedInUser.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
            return leadFormDesignUrl;
        }

        public static string GetPageUrl(bool isApplicationPage, int pageId)
        {
            StringBuilder pageUrl = new StringBuilder();
            pageUrl.Append("~/Platform/Page.aspx");
            // Only a positive page id is written; 0 or a negative id leaves the path bare, so the
            // "iap" pair below must open the query.
            if (pageId > 0)
            {
                pageUrl.Append("?" + "pid" + "=" + pageId.ToString());
            }
            if (isApplicationPage)
            {
                // The separator depends on whether the pid pair was added. pageId 12 with
                // isApplicationPage true gives "~/Platform/Page.aspx?pid=12&iap=0", while pageId 0
                // gives "~/Platform/Page.aspx?iap=0". The flag is written as 0 here, whereas
                // GetPageDesignerUrl writes 1.
                if (!pageUrl.ToString().Contains("?"))
                {
                    pageUrl.Append("?" + "iap" + "=" + "0");
                }
                else
                {
                    pageUrl.Append("&" + "iap" + "=" + "0");
                }
            }
            return pageUrl.ToString();
        }

        public static string GetPublicLeadFormPageUrl(int leadFormId)
        {
            // The lead form id goes under "lfid", the key GetLeadTypeConfirmationEMailDesignerUrl
            // also uses.
            string formUrl = string.Format(CultureInfo.InvariantCulture, "~/Platform/PublicLeadForm.aspx?{0}={1}", "lfid", leadFormId);
            return formUrl;

        }

        public static string GetVendorCategoryAssociationPageUrl(int vendorId)
        {
            string url=string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Vendors/VendorCategory.aspx?{0}={1}", VendorIdParam, vendorId);
            return url;
        }

        public static string GetAssociateArticlePopup(int articleId, string contentType)
        {
            // Text-typed overload that writes the same "aid" and "type" pairs as
            // GetAssociateArticlePageUrl(int, ContentType); here the caller supplies the type text
            // directly.
            string articlePopupUrl = string.Format(CultureInfo.InvariantCulture, "AssociateArticlePopup.aspx?{0}={1}&{2}={3}", "aid", articleId, "type", contentType);
            return articlePopupUrl;
        }

        public static string GetAssociateArticlePopup(int articleContentId, int contentId, string contentType, int articleId)
        {
            // Pair order: article content id under "acid", then content id, type, and article id
            // last.
            string articlePopupUrl = string.Format(CultureInfo.InvariantCulture, "AssociateArticlePopup.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}", "acid", articleContentId, ContentId, contentId, "type", contentType, "aid", articleId);
            return articlePopupUrl;
        }

        public static string GetAssociateArticlePopup(int articleId, int articleSectionId, string contentType)
        {
            // Section variant: article id, then the section id under "asid", then the type.
            string articlePopupUrl = string.Format(CultureInfo.InvariantCulture, "AssociateArticlePopup.aspx?{0}={1}&{2}={3}&{4}={5}", "aid", articleId, "asid", articleSectionId, "type", contentType);
            return articlePopupUrl;
        }

        #region RSE

        public static string GetDeleteSitePageUrl()
        { 
            return "~/Platform/Site/DeleteSite.aspx";
        }

        #endregion

        #region Content Management
        public static string GetContentToContentManagementPageUrl(int contentToContentId,string contentToContentParameter)
        {
            // The content-to-content id goes under "ccid" and the caller's parameter text under
            // "ctcp", unencoded.
            return String.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Content/ContentToContentManagement.aspx?{0}={1}&{2}={3}", "ccid", contentToContentId,"ctcp",contentToContentParameter);
            
        }

        public static string GetContentToContentListPageUrl(string contentToContentParameter)
        {
            // Same list page as the parameterless overload, with the "ctcp" pair added.
            return String.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Content/ContentToContentList.aspx?{0}={1}","ctcp",contentToContentParameter);
        }

        public static string GetContentToContentListPageUrl()
        {
            // With no format items this returns the path unchanged.
            return String.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Content/ContentToContentList.aspx");
        }
        #endregion

        /// <summary>
        /// generates and popup navigation and returns the url
        /// </summary>
        public static string GetPopupNavigationUrl(PopupControl control, Dictionary<string, string> paramList = null)
        {
            // Prefixes "~/" to the base-relative form, so both share one query layout. A null
            // paramList yields only the "pconid" pair.
            return "~/" + GetPopupNavigationUrlRelativeToBase(control, paramList);
        }

        public static string GetNavigationWorkFlowPopupUrl(PopupControl control, NameValueCollection parameters)
        {
            StringBuilder navigationUrl = new StringBuilder();
            navigationUrl.Append("~/DialogHost.aspx");
            navigationUrl.Append("?");
            navigationUrl.Append("pconid");
            navigationUrl.Append("=");
            navigationUrl.Append((int)control);
            // The URL always starts with "pconid" set to the control's numeric value. Each key of
            // parameters other than "pconid" is then appended, so an incoming "pconid" cannot
            // repeat or override the one already written.
            if (parameters.Count > 0)
            {
                int paramCount = 0;
                foreach (string paramName in parameters.Keys)
                {
                    if (paramName != "pconid")
                    {
                        navigationUrl.Append("&");
                        // For a key holding several values, the NameValueCollection indexer
                        // returns them joined by commas.
                        navigationUrl.Append(paramName + "=" + parameters[paramName]);
                        paramCount++;
                    }
                }
            }
            return navigationUrl.ToString();
        }

        public static string GetPopupNavigationUrlRelativeToBase(PopupControl control, Dictionary<string, string> paramList)
        {
            StringBuilder navigationUrl = new StringBuilder();
            // Written without "~/" so that it is relative to the base; GetPopupNavigationUrl adds
            // the prefix. Keys in paramList are appended as given, in the dictionary's enumeration
            // order, with no filtering of "pconid".
            navigationUrl.Append("DialogHost.aspx");
            navigationUrl.Append("?");
            navigationUrl.Append("pconid");
            navigationUrl.Append("=");
            // The control is written as its Int32 value formatted invariantly.
            navigationUrl.Append(((Int32)control).ToString(CultureInfo.InvariantCulture));
            if (paramList != null)
            {
                foreach (string paramKeyName in paramList.Keys)
                {
                    navigationUrl.Append("&");
                    navigationUrl.Append(paramKeyName);
                    navigationUrl.Append("=");
                    navigationUrl.Append(paramList[paramKeyName]);
                }
            }

            return navigationUrl.ToString();
        }

        public static string GetPopupNavigationUrlForSettings(string moduleName, int moduleInstanceId)
        {
            StringBuilder navigationUrl = new StringBuilder();
            navigationUrl.Append("~/DialogHost.aspx");
            navigationUrl.Append("?");
            navigationUrl.Append("pconid");
            navigationUrl.Append("=");
            // Writes the numeric value of PopupControl.ModuleSetting, then the module name under
            // "mn" and the instance id under "minsid".
            navigationUrl.Append((Int32)Convert.ToInt32(PopupControl.ModuleSetting, CultureInfo.InvariantCulture));
            navigationUrl.Append("&" + "mn" + "=" + moduleName);
            navigationUrl.Append("&" + "minsid" + "=" + moduleInstanceId.ToString());
            return navigationUrl.ToString();
        }


        #region Exhibition

        public static string GetExhibitionManagementUrl()
        {
            return "~/ModuleAdmin/Exhibition/ExhibitionManagement.aspx";
        }

        public static string GetExhibitionVendorManagementUrl(int? exhibitionVendorId, int exhibitionCategoryId)
        {
            // The category id is always written; the vendor pair follows only when
            // exhibitionVendorId has a value. The first result is reused as format text, which
            // holds because it contains only the path, keys and a formatted integer. Example:
            // category 4 and vendor 9 give "...ExhibitionVendorManagement.aspx?excatid=4&exvid=9".
            string url = string.Format(CultureInfo.InvariantCulture,"~/ModuleAdmin/Exhibition/ExhibitionVendorManagement.aspx?{0}={1}","excatid",exhibitionCategoryId);
            if (exhibitionVendorId.HasValue)
            {
                url = String.Format(CultureInfo.InvariantCulture,
                                              url + "&{0}={1}", "exvid",
                                              exhibitionVendorId);
            }
            return url;
        }

        public static string GetExhibitionManagementUrl(int exhibitionId)
        {
            // Starts from the parameterless overload, so the management path is defined once and
            // this form only adds "?exid=".
            StringBuilder url = new StringBuilder(GetExhibitionManagementUrl());
            url.Append("?");
            url.Append("exid");
            url.Append("=");
            url.Append(exhibitionId.ToString(CultureInfo.InvariantCulture));
            return url.ToString();
        }

        public static string GetExhibitionCategoryListPageUrl(int exhibitionId)
        {
            StringBuilder categoryListUrl = new StringBuilder();
            // Exhibition category list keyed by "exid".
            categoryListUrl.Append("~/ModuleAdmin/Exhibition/ExhibitionCategoryList.aspx");
            categoryListUrl.Append("?");
            categoryListUrl.Append("exid");
            categoryListUrl.Append("=");
            categoryListUrl.Append(exhibitionId.ToString(CultureInfo.InvariantCulture));
            return categoryListUrl.ToString();
        }

        public static string GetExhibitionCategoryManagementPageUrl(int exhibitionId, int exhibitionCategoryId)
        {
            StringBuilder categoryListUrl = new StringBuilder();
            // The exhibition id comes first under "exid", then the category id under "excatid".
            categoryListUrl.Append("~/ModuleAdmin/Exhibition/ExhibitionCategoryManagement.aspx");
            categoryListUrl.Append("?");
            categoryListUrl.Append("exid");
            categoryListUrl.Append("=");
            categoryListUrl.Append(exhibitionId.ToString(CultureInfo.InvariantCulture));
            categoryListUrl.Append("&");
            categoryListUrl.Append("excatid");
            categoryListUrl.Append("=");
            categoryListUrl.Append(exhibitionCategoryId.ToString(CultureInfo.InvariantCulture));
            return categoryListUrl.ToString();
        }

        public static string GetExhibitionVendorSpecialListUrl(int exhibitionVendorId)
        {
            // Special offers list for one exhibition vendor, keyed by "exvid".
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Exhibition/ExhibitionVendorSpecialList.aspx?{0}={1}", "exvid", exhibitionVendorId);
            return url;
        }

        public static string GetExhibitionVendorSpecialManagementUrl(int? exhibitionVendorSpecialId, int exhibitionVendorId)
        {
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Exhibition/ExhibitionVendorSpecialManagement.aspx?{0}={1}", "exvid", exhibitionVendorId);
            // The special id is added only when it has a value, using the same format-reuse
            // pattern as GetExhibitionVendorManagementUrl; without it, the page gets only the
            // vendor pair.
            if (exhibitionVendorSpecialId.HasValue)
            {
                url = string.Format(CultureInfo.InvariantCulture, url + "&{0}={1}", "exvsid", exhibitionVendorSpecialId);
            }
            return url;
        }

        public static string GetExhibitionVendorListPageUrl(int exhibitionId)
        {
            // The exhibition id is pre-formatted invariantly before being passed as the format
            // argument.
            return string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Exhibition/ExhibitionVendorList.aspx?{0}={1}","exid", exhibitionId.ToString(CultureInfo.InvariantCulture));
        }
        
        public static string GetExhibitionListUrl()
        {
            return "~/ModuleAdmin/Exhibition/ExhibitionList.aspx";
        }

        public static string GetUserPermissionUrl(int roleId)
        { 
            // The role id goes under "rlid".
            return string.Format(CultureInfo.InvariantCulture, "~/Platform/User/UserPermissions.aspx?{0}={1}", "rlid", roleId.ToString(CultureInfo.InvariantCulture));
        }



        public static string GetUserRoleListUrl()
        {
            return "~/Platform/User/AddEditUserRoles.aspx";
        }

        public static string GetUnauthorizedAccessPageUrl()
        { 
            string url = "~/UnauthorizedAccess.aspx";
            return url;
        }
        #endregion

        #region Dashboard

        public static string GetArticleEditUrl(int articleId, bool isArticleTemplate)
        {
            // string.Format writes the template flag as "True" or "False".
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/AddArticle.aspx?{0}={1}&{2}={3}", "aid", articleId, "iat", isArticleTemplate);
            return url;
        }

        public static string GetArticleEditUrlForVendorDashboard(int articleId, bool isArticleTemplate, int dashboardVendorId)
        {
            // Same pairs as GetArticleEditUrl, with "dshvid" appended for the dashboard vendor.
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/AddArticle.aspx?{0}={1}&{2}={3}&{4}={5}", "aid", articleId, "iat", isArticleTemplate,"dshvid",dashboardVendorId);
            return url;
        }

        public static string GetPageDesignerUrl(int pageId, int templateType, bool applicationPage)
        {
            StringBuilder currentPageUrl = new StringBuilder();
            currentPageUrl.Append("~/Platform/PageDesigner.aspx?");
            // "pid" and "tt" are always written, so the application-page flag (value 1 here)
            // always uses '&'. When the flag is false it is omitted rather than sent as 0.
            currentPageUrl.Append("pid" + "=" + pageId.ToString(CultureInfo.InvariantCulture));
            currentPageUrl.Append("&" + "tt=" + templateType.ToString(CultureInfo.InvariantCulture));
            if (applicationPage)
            {
                currentPageUrl.Append("&" + "iap" + "=" + "1");
            }
            return currentPageUrl.ToString();
        }


        #region Campaign

        internal static string GetCampaignTypeListingPageUrl(int? bulkEmailType, int? currentPageIndex)
        {
            StringBuilder campaignTypeListingPageUrl = new StringBuilder();
            campaignTypeListingPageUrl.Append("~/ModuleAdmin/BulkEmail/CampaignTypeList.aspx");
            // The first pair written takes '?'. With a type, the page index follows with '&';
            // without one, the page index takes '?'; with both null the bare path is returned.
            // Example: type 2 and page 3 give "...CampaignTypeList.aspx?bemtid=2&pageInd=3", and
            // page 3 alone gives "...?pageInd=3".
            if (bulkEmailType.HasValue)
            {
                campaignTypeListingPageUrl.Append("?" + "bemtid" + "=" + bulkEmailType.Value.ToString());
                if (currentPageIndex.HasValue)
                {
                    campaignTypeListingPageUrl.Append("&" + "pageInd" + "=" + currentPageIndex.Value.ToString());
                }
            }
            else
            {                
                if (currentPageIndex.HasValue)
                {
                    campaignTypeListingPageUrl.Append("?" + "pageInd" + "=" + currentPageIndex.Value.ToString());
                }
            }

            return campaignTypeListingPageUrl.ToString();
        }

        internal static string GetCampaignListPageUrl(int? campaignTypeId, int? currentPageIndex)
        {
            StringBuilder campaignListing = new StringBuilder();
            campaignListing.Append("~/ModuleAdmin/BulkEmail/CampaignList.aspx");
            // Same separator rule as GetCampaignTypeListingPageUrl, using "cmptypeid" as the
            // leading optional pair.
            if (campaignTypeId.HasValue)
            {
                campaignListing.Append("?" + "cmptypeid" + "=" + campaignTypeId.Value.ToString());

                if (currentPageIndex.HasValue)
                {
                    campaignListing.Append("&" + "pageInd" + "=" + currentPageIndex.Value.ToString());
                }
            }
            else
            {
                if (currentPageIndex.HasValue)
                {
                    campaignListing.Append("?" + "pageInd" + "=" + currentPageIndex.Value.ToString());
                }
            }


            return campaignListing.ToString();
        }

        internal static string GetCampaignContentPageUrl(VerticalPlatform.Core.Data.Entities.ContentType contentType, int contentId, int? campaignTypeId, int? bulkEmailTypeId, int emailTemplateId, int? pageIndex)
        {
            StringBuilder url = new StringBuilder();
            url.Append("~/ModuleAdmin/BulkEmail/CampaignContentEditor.aspx");
            // The '?' is written unconditionally and each pair before the page index ends with its
            // own '&', so optional pairs can be skipped without tracking separators. Only the
            // final page index pair has no trailing '&', so a null pageIndex leaves the URL ending
            // in '&'.
            url.Append("?");
            if (campaignTypeId.HasValue)
            {
                url.Append("cmptypeid" + "=" + campaignTypeId.Value.ToString() + "&");
            }
            if (bulkEmailTypeId.HasValue)
            {
                url.Append("bemtid" + "=" + bulkEmailTypeId.Value.ToString() + "&");
            }
            url.Append(ContentId + "=" + contentId.ToString() + "&");
            // The content type is written as its numeric value, and the email template id follows
            // under "eti".
            url.Append(ContentTypeId + "=" + ((int)contentType).ToString() + "&");
            url.Append("eti" + "=" + emailTemplateId.ToString() + "&");
            if (pageIndex.HasValue)
            {
                // ToString on the nullable gives the text of its value; this line runs only when a
                // value is present.
                url.Append("pageInd" + "=" + pageIndex.ToString());
            }
            return url.ToString();
        }

        #endregion

        internal static string GetLoginPageUrl()
        {
            return "~/Login.aspx";
        }

        internal static string GetArticlePageUrl(int articleId)
        {
            // false.ToString() produces "False", so "iat" carries the capitalised text, matching
            // what GetArticleEditUrl gets from string.Format.
            return string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/AddArticle.aspx?{0}={1}&{2}={3}", "aid", articleId.ToString(CultureInfo.InvariantCulture), "iat", false.ToString());   
        }

        #region Segment

        internal static string GetSegmentRuleEditorPageUrl(int segmentId, SegmentType segmentType, int pagerIndex)
        {
            string segmentRuleEditorPageUrl = string.Empty;
            // UserDefined segments open the rule editor. ConstantContact and ICONTACT open the
            // additional email list page with the same "segid" and "pageInd" pairs. Any other
            // SegmentType returns the empty string.
            if (segmentType == SegmentType.UserDefined)
            {
                segmentRuleEditorPageUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/BulkEmail/SegmentRuleEditor.aspx?{0}={1}&{2}={3}", "segid", segmentId.ToString(CultureInfo.InvariantCulture), "pageInd", pagerIndex.ToString(CultureInfo.InvariantCulture));  
            }
            else if (segmentType == SegmentType.ConstantContact || segmentType == SegmentType.ICONTACT)
            {
                // Here the keys are concatenated into the format text rather than passed as
                // arguments; the result has the same shape as the branch above.
                segmentRuleEditorPageUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/BulkEmail/SegmentAdditionalEmailList.aspx?" + "segid" + "={0}&" + "pageInd" + "={1}", segmentId.ToString(CultureInfo.InvariantCulture), pagerIndex.ToString(CultureInfo.InvariantCulture));                
            }
            return segmentRuleEditorPageUrl;
        }

        internal static string GetSegmentListPageUrl(int? pagerIndex = null)
        {
            string segmentListPageUrl = string.Empty;
            // A null pager index returns the bare list path; a value adds "pageInd" formatted
            // invariantly.
            if (pagerIndex.HasValue)
            {
                segmentListPageUrl = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/BulkEmail/SegmentList.aspx?" + "pageInd" + "={0}", pagerIndex.Value.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                segmentListPageUrl = "~/ModuleAdmin/BulkEmail/SegmentList.aspx";
            }
            return segmentListPageUrl;
        }

        #endregion


        #region Region

        internal static string GetRegionEditorPageUrl(int? regionId, int? siteId)
        {
            StringBuilder regionEditorUrl = new StringBuilder();
            regionEditorUrl.Append("~/Platform/Region/RegionEditor.aspx");
            // The value of siteId is never written; only whether it is null matters, and a null
            // adds "als=1". The separator follows whether "regid" came first: region 8 with a null
            // site gives "...RegionEditor.aspx?regid=8&als=1", a null region with a null site
            // gives "...?als=1", and a null region with a site gives the bare path.
            if (regionId.HasValue)
            {
                regionEditorUrl.Append("?");
                regionEditorUrl.Append("regid" + "=" + regionId.Value);
                if (siteId==null)
                {
                    regionEditorUrl.Append("&");
                    regionEditorUrl.Append("als" + "=1");
                }
            }
            else
            {
                if (siteId==null)
                {
                    regionEditorUrl.Append("?");
                    regionEditorUrl.Append("als" + "=1");
                }
            }
            return regionEditorUrl.ToString();
        }

        internal static string GetRegionListPageUrl()
        {
            return "~/Platform/Region/RegionList.aspx";
        }
        #endregion


        internal static string GetArticleLocationPageUrl(int articleId)
        {
            // The article id goes under "aid".
            return "~/ModuleAdmin/Article/ArticleLocations.aspx?" + "aid" + "=" + articleId;
        }

        internal static string GetProductEditPage(int productId)
        {
            // Same "prid", ContentTypeId and ContentId pairs as GetProductEditPageUrl, in a
            // different order, and without category, vendor or page index.
            return "~/ModuleAdmin/Product/AddEditProduct.aspx?" + "prid" + "=" + productId + "&" + ContentTypeId + "=" + ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture) + "&" + ContentId + "=" + productId;
        }

        #region TECH-4.7 : Solr server search - Search Management
        internal static string GetSearchGroupOptionsEditorPageUrl(int searchGroupId, int pageIndex)
        {
            // The search pages use "pi" for the page index, not "pageInd", and "sgid" for the
            // search group.
            return "~/ModuleAdmin/Search/SearchOptionList.aspx?" + "sgid" + "=" + searchGroupId + "&" + "pi" + "=" + pageIndex;
        }        
        
        internal static string GetSearchGroupsPageUrl(int pageIndex)
        {
            return "~/ModuleAdmin/Search/SearchGroupList.aspx?" + "pi" + "=" + pageIndex;
        }
        #endregion

        #endregion

        #region Compression
        internal static string GetProductEditPage(bool isProductCompession)
        {
            // No product id is written. The bool is formatted as "True" or "False" under "ipc",
            // followed by the Product content type number.
            return string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/AddEditProduct.aspx?{0}={1}&{2}={3}", "ipc", isProductCompession, ContentTypeId, ((int)ContentType.Product));
        }

        internal static string GetGroupProductListPage(int compressionGroupId)
        {
            // The compression group id goes under "pcgid".
            return string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Product/GroupProductList.aspx?{0}={1}", "pcgid", compressionGroupId);
        }
        #endregion

        internal static string GetReviewTypeDesignPage(int reviewTypeId)
        {
            // The content type is fixed to ExpertReviewStandardField and the review type id is
            // passed as the content id.
            return string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/ReviewFormDesigner.aspx?{0}={1}&{2}={3}", ContentTypeId, (int)ContentType.ExpertReviewStandardField, ContentId, reviewTypeId);
        }

        internal static string GetImageManagerPage(VerticalPlatform.Core.Data.Entities.ContentType contentType, int contentId)
        {
            // Image manager scoped by the usual ContentTypeId/ContentId pair.
            return string.Format(CultureInfo.InvariantCulture, "~/Platform/Media/ImageManager.aspx?{0}={1}&{2}={3}", ContentTypeId, (int)contentType, ContentId, contentId);
        }

        internal static string GetReviewTypeListPage()
        {
            return "~/ModuleAdmin/Reviews/ReviewTypeList.aspx";
        }

        internal static string GetFieldDesignerUrl(VerticalPlatform.Core.Data.Entities.ContentType fieldContentType)
        {
            // Short overload: only the field content type is written, with no owner content pair
            // and no lead type.
            string url = string.Format(CultureInfo.InvariantCulture, "~/Platform/Field.aspx?{0}={1}", FieldContentTypeId, (int)fieldContentType);
            return url;
        }

        internal static string GetArticleTypeTemplateLink(int articleTypeId)
        {
            // The article type id goes under "atypeid".
            var url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Article/ArticleTypeTemplates.aspx?{0}={1}", "atypeid", articleTypeId);
            return url;
        }

        internal static string GetReviewEmailDesignerUrl(int reviewTypeId, VerticalPlatform.Core.Data.Entities.ReviewEmailType emailType)
        {
            // The review type goes under "rtid", and the email type is written as its numeric
            // value under "rtet".
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Reviews/ReviewEmailDesigner.aspx?{0}={1}&{2}={3}", "rtid", reviewTypeId, "rtet", ((int)emailType).ToString(CultureInfo.InvariantCulture));
            return url;
        }

        internal static string GetReviewEmailDesignViewUrl(int reviewTypeId, ReviewEmailType emailType)
        {
            // Same pairs as GetReviewEmailDesignerUrl, targeting the template view page instead of
            // the designer.
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Reviews/ReviewEmailTemplateView.aspx?{0}={1}&{2}={3}", "rtid", reviewTypeId, "rtet", ((int)emailType).ToString(CultureInfo.InvariantCulture));
            return url;
        }

        internal static string GetReviewArticleEditUrl(int articleId)
        {
            // The review editor takes the article id under "aid", like the article pages.
            string url = string.Format(CultureInfo.InvariantCulture, "~/ModuleAdmin/Reviews/AddEditReview.aspx?{0}={1}", "aid", articleId);
            return url;
        }

        internal static string GetReviewDashboardUrl()
        {
            string url = "~/ModuleAdmin/Reviews/ReviewDashboard.aspx";
            return url;
        }

        internal static string GetLeadTypeConfirmationEMailDesignerUrl(int leadFormId)
        {
            // Formatted without a culture argument; the lead form id goes under "lfid".
            return string.Format("~/Platform/Site/LeadEmailDesigner.aspx?{0}={1}", "lfid", leadFormId);
        }

        /// <summary>
        /// The address on the site's public web site (its primary HTTP alias) where the e-mail provider reports a campaign's events.
        /// </summary>
        internal static string GetCampaignHandlerUrl(int siteId, int campaignId, int version, string providerName)
        {
            // Creates the site service through the factory and reads the site before the alias.
            // site.IsHttps is read only when an alias exists.
            VerticalPlatform.Core.Services.SiteService siteService = VerticalPlatform.Core.Services.ServiceFactory.CreateService<VerticalPlatform.Core.Services.SiteService>();
            VerticalPlatform.Core.Data.Entities.Site site = siteService.GetSite(siteId);
            VerticalPlatform.Core.Data.Entities.HttpAlias alias = siteService.GetPrimaryHttpAlias(siteId);
            // With no primary alias the host is empty and the result is the root-relative
            // "/Handlers/CampaignHandler.ashx?...". Otherwise the scheme follows the site's
            // IsHttps flag and is joined directly to the alias name, with no trailing slash before
            // the path.
            string host = alias == null ? string.Empty : (site.IsHttps ? "https://" : "http://") + alias.HttpAliasName;
            // Only providerName is URL-encoded here; the campaign id and version are integers
            // formatted invariantly. Example: campaign 42, version 3 and provider "a b" give
            // "...CampaignHandler.ashx?cmpid=42&ver=3&provider=a+b".
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}/Handlers/CampaignHandler.ashx?cmpid={1}&ver={2}&provider={3}",
                host,
                campaignId,
                version,
                HttpUtility.UrlEncode(providerName));
        }
    }
}
