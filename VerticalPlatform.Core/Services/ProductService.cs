using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System;
using Syncfusion.XlsIO;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Products and what the product lists of a site use: compression groups, completeness factors, specification types, vendors;
    /// currencies and the countries that use them.
    /// </summary>
    public class ProductService
    {
        private const string CompressionGroupColumns = "SELECT product_compression_group_id, site_id, group_name, group_title, show_in_matrix, show_product_count, " +
            "expand_products, is_default, enabled, sort_order, created, modified FROM product_compression_group";

        private const string CompletenessFactorColumns = "SELECT product_completeness_factor_id, content_type_id, content_id, factor_content_type_id, factor_content_id, " +
            "factor_content_name, completeness_score, incompleteness_score, enabled FROM product_completeness_factor";

        private const string SpecificationTypeColumns = "SELECT specification_type_id, site_id, spec_type, enabled FROM specification_type";

        #region Products and vendors

        public Product GetProduct(int productId)
        {
            return DataAccess.QuerySingle("SELECT product_id, site_id, product_name, enabled FROM product WHERE product_id = @productId", new { productId }, ReadProduct);
        }

        public ProductCollection GetProductsByProductCompressionGroupId(int productCompressionGroupId)
        {
            ProductCollection products = new ProductCollection();
            products.AddRange(DataAccess.Query(
                "SELECT product_id, site_id, product_name, enabled FROM product WHERE product_compression_group_id = @productCompressionGroupId ORDER BY product_name",
                new { productCompressionGroupId },
                ReadProduct));
            return products;
        }

        public Vendor GetVendor(int vendorId)
        {
            return DataAccess.QuerySingle(
                "SELECT vendor_id, site_id, vendor_name, enabled FROM vendor WHERE vendor_id = @vendorId",
                new { vendorId },
                r => new Vendor { Id = r.Get<int>("vendor_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("vendor_name"), Enabled = r.Get<bool>("enabled") });
        }

        #endregion

        #region Compression groups

        /// <summary>
        /// One page (1-based pageIndex) of the site's groups by sort order, with the count of all in TotalCount.
        /// </summary>
        public ProductCompressionGroupCollection GetProductCompressionGroups(int siteId, int pageSize, int pageIndex)
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            groups.AddRange(DataAccess.Query(
                CompressionGroupColumns + " WHERE site_id = @siteId ORDER BY sort_order, group_name OFFSET @skip LIMIT @pageSize",
                new { siteId, pageSize, skip = (pageIndex - 1) * pageSize },
                ReadCompressionGroup));
            groups.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM product_compression_group WHERE site_id = @siteId", new { siteId }));
            return groups;
        }

        public ProductCompressionGroup GetProductCompressionGroupById(int productCompressionGroupId)
        {
            return DataAccess.QuerySingle(CompressionGroupColumns + " WHERE product_compression_group_id = @productCompressionGroupId", new { productCompressionGroupId }, ReadCompressionGroup);
        }

        public void SaveProductCompressionGroup(ProductCompressionGroup group)
        {
            if (group.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE product_compression_group SET group_name = @GroupName, group_title = @GroupTitle, show_in_matrix = @ShowInMatrix, " +
                    "show_product_count = @ShowProductCount, expand_products = @ExpandProducts, is_default = @IsDefault, enabled = @Enabled, " +
                    "sort_order = @SortOrder, modified = now() AT TIME ZONE 'utc' WHERE product_compression_group_id = @Id",
                    group);
            }
            else
            {
                group.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_compression_group (site_id, group_name, group_title, show_in_matrix, show_product_count, expand_products, is_default, enabled, sort_order) " +
                    "VALUES (@SiteId, @GroupName, @GroupTitle, @ShowInMatrix, @ShowProductCount, @ExpandProducts, @IsDefault, @Enabled, @SortOrder) RETURNING product_compression_group_id",
                    group);
            }
        }

        public void DeleteCompressionGroup(int productCompressionGroupId)
        {
            DataAccess.Execute("DELETE FROM product_compression_group WHERE product_compression_group_id = @productCompressionGroupId", new { productCompressionGroupId });
        }

        #endregion

        #region Specification types

        public SpecificationTypeCollection GetSpecifications(int siteId)
        {
            SpecificationTypeCollection specificationTypes = new SpecificationTypeCollection();
            specificationTypes.AddRange(DataAccess.Query(SpecificationTypeColumns + " WHERE site_id = @siteId ORDER BY spec_type", new { siteId }, ReadSpecificationType));
            return specificationTypes;
        }

        public SpecificationType GetSpecificationType(int specificationTypeId)
        {
            return DataAccess.QuerySingle(SpecificationTypeColumns + " WHERE specification_type_id = @specificationTypeId", new { specificationTypeId }, ReadSpecificationType);
        }

        public ContentSpecificationTypeCollection GetContentSpecificationTypesByContentIdContentType(ContentType contentType, int contentId)
        {
            ContentSpecificationTypeCollection types = new ContentSpecificationTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT content_specification_type_id, content_type_id, content_id, specification_type_id, enabled FROM content_specification_type " +
                "WHERE content_type_id = @contentTypeId AND content_id = @contentId ORDER BY content_specification_type_id",
                new { contentTypeId = (int)contentType, contentId },
                r => new ContentSpecificationType
                {
                    Id = r.Get<int>("content_specification_type_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    SpecificationTypeId = r.Get<int>("specification_type_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return types;
        }

        public void SaveContentSpecificationType(ContentSpecificationType contentSpecificationType)
        {
            contentSpecificationType.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO content_specification_type (content_type_id, content_id, specification_type_id, enabled) " +
                "VALUES (@contentTypeId, @contentId, @specificationTypeId, @enabled) RETURNING content_specification_type_id",
                new
                {
                    contentTypeId = (int)contentSpecificationType.ContentType,
                    contentId = contentSpecificationType.ContentId,
                    specificationTypeId = contentSpecificationType.SpecificationTypeId,
                    enabled = contentSpecificationType.Enabled
                });
        }

        public void DeleteContentSpecificationType(int contentSpecificationTypeId)
        {
            DataAccess.Execute("DELETE FROM content_specification_type WHERE content_specification_type_id = @contentSpecificationTypeId", new { contentSpecificationTypeId });
        }

        #endregion

        #region Completeness factors

        public ProductCompletenessFactorCollection GetProductCompletenessFactors(ContentType contentType, int contentId)
        {
            ProductCompletenessFactorCollection factors = new ProductCompletenessFactorCollection();
            factors.AddRange(DataAccess.Query(
                CompletenessFactorColumns + " WHERE content_type_id = @contentTypeId AND content_id = @contentId ORDER BY product_completeness_factor_id",
                new { contentTypeId = (int)contentType, contentId },
                ReadCompletenessFactor));
            return factors;
        }

        public ProductCompletenessFactor GetProductCompletenessFactor(int productCompletenessFactorId)
        {
            return DataAccess.QuerySingle(CompletenessFactorColumns + " WHERE product_completeness_factor_id = @productCompletenessFactorId", new { productCompletenessFactorId }, ReadCompletenessFactor);
        }

        /// <summary>
        /// The content's factor for the factor content, or null.
        /// </summary>
        public ProductCompletenessFactor GetProductCompletenessFactor(ContentType contentType, int contentId, ContentType factorContentType, int factorContentId)
        {
            return DataAccess.QuerySingle(
                CompletenessFactorColumns + " WHERE content_type_id = @contentTypeId AND content_id = @contentId AND factor_content_type_id = @factorContentTypeId AND factor_content_id = @factorContentId",
                new { contentTypeId = (int)contentType, contentId, factorContentTypeId = (int)factorContentType, factorContentId },
                ReadCompletenessFactor);
        }

        public void SaveProductCompletenessFactor(ProductCompletenessFactor factor)
        {
            object args = new
            {
                factor.Id,
                contentTypeId = (int)factor.ContentType,
                factor.ContentId,
                factorContentTypeId = (int)factor.FactorContentType,
                factor.FactorContentId,
                factor.FactorContentName,
                factor.CompletenessScore,
                factor.IncompletenessScore,
                factor.Enabled
            };
            if (factor.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE product_completeness_factor SET completeness_score = @CompletenessScore, incompleteness_score = @IncompletenessScore, enabled = @Enabled " +
                    "WHERE product_completeness_factor_id = @Id",
                    args);
            }
            else
            {
                factor.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_completeness_factor (content_type_id, content_id, factor_content_type_id, factor_content_id, factor_content_name, " +
                    "completeness_score, incompleteness_score, enabled) VALUES (@contentTypeId, @ContentId, @factorContentTypeId, @FactorContentId, " +
                    "@FactorContentName, @CompletenessScore, @IncompletenessScore, @Enabled) RETURNING product_completeness_factor_id",
                    args);
            }
        }

        public void DeleteProductCompletenessFactor(int productCompletenessFactorId)
        {
            DataAccess.Execute("DELETE FROM product_completeness_factor WHERE product_completeness_factor_id = @productCompletenessFactorId", new { productCompletenessFactorId });
        }

        #endregion

        private static Product ReadProduct(IDataRecord record)
        {
            return new Product
            {
                Id = record.Get<int>("product_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("product_name"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static ProductCompressionGroup ReadCompressionGroup(IDataRecord record)
        {
            return new ProductCompressionGroup
            {
                Id = record.Get<int>("product_compression_group_id"),
                SiteId = record.Get<int>("site_id"),
                GroupName = record.Get<string>("group_name"),
                GroupTitle = record.Get<string>("group_title"),
                ShowInMatrix = record.Get<bool>("show_in_matrix"),
                ShowProductCount = record.Get<bool>("show_product_count"),
                ExpandProducts = record.Get<bool>("expand_products"),
                IsDefault = record.Get<bool>("is_default"),
                Enabled = record.Get<bool>("enabled"),
                SortOrder = record.Get<int>("sort_order"),
                Created = record.Get<DateTime>("created"),
                Modified = record.Get<DateTime>("modified")
            };
        }

        private static SpecificationType ReadSpecificationType(IDataRecord record)
        {
            return new SpecificationType
            {
                Id = record.Get<int>("specification_type_id"),
                SiteId = record.Get<int>("site_id"),
                SpecType = record.Get<string>("spec_type"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static ProductCompletenessFactor ReadCompletenessFactor(IDataRecord record)
        {
            return new ProductCompletenessFactor
            {
                Id = record.Get<int>("product_completeness_factor_id"),
                ContentType = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                FactorContentType = (ContentType)record.Get<int>("factor_content_type_id"),
                FactorContentId = record.Get<int>("factor_content_id"),
                FactorContentName = record.Get<string>("factor_content_name"),
                CompletenessScore = record.Get<int>("completeness_score"),
                IncompletenessScore = record.Get<int>("incompleteness_score"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private const string CurrencyColumns = "SELECT currency_id, description, local_symbol, international_symbol, enabled FROM currency";

        private const string CountryToCurrencyColumns = "SELECT country_to_currency_id, country_id, currency_id, is_primary FROM country_to_currency";

        #region Currencies

        public CurrencyCollection GetCurrencyCollection()
        {
            CurrencyCollection currencies = new CurrencyCollection();
            currencies.AddRange(DataAccess.Query(CurrencyColumns + " ORDER BY description", null, ReadCurrency));
            return currencies;
        }

        /// <summary>
        /// The currency, or null.
        /// </summary>
        public Currency GetCurrency(int currencyId)
        {
            return DataAccess.QuerySingle(CurrencyColumns + " WHERE currency_id = @currencyId", new { currencyId }, ReadCurrency);
        }

        /// <summary>
        /// The currencies of the country, its primary one first.
        /// </summary>
        public CurrencyCollection GetCurrencyByCountryId(int countryId)
        {
            CurrencyCollection currencies = new CurrencyCollection();
            currencies.AddRange(DataAccess.Query(
                "SELECT c.currency_id, c.description, c.local_symbol, c.international_symbol, c.enabled FROM currency c " +
                "JOIN country_to_currency cc ON cc.currency_id = c.currency_id WHERE cc.country_id = @countryId ORDER BY cc.is_primary DESC, c.description",
                new { countryId },
                ReadCurrency));
            return currencies;
        }

        /// <summary>
        /// Adds (Id 0) or updates the currency, and makes the given links its countries: a link of Id 0 is added for it.
        /// </summary>
        public void SaveCurrencyValue(Currency currency, CountryToCurrencyCollection countryToCurrencies)
        {
            var args = new { id = currency.Id, description = currency.Description, localSymbol = currency.LocalSymbol, internationalSymbol = currency.InternationalSymbol, enabled = currency.Enabled };
            if (currency.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE currency SET description = @description, local_symbol = @localSymbol, international_symbol = @internationalSymbol, enabled = @enabled " +
                    "WHERE currency_id = @id",
                    args);
            }
            else
            {
                currency.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO currency (description, local_symbol, international_symbol, enabled) VALUES (@description, @localSymbol, @internationalSymbol, @enabled) " +
                    "RETURNING currency_id",
                    args);
            }

            DataAccess.Execute(
                "DELETE FROM country_to_currency WHERE currency_id = @currencyId AND country_to_currency_id <> ALL(@kept)",
                new { currencyId = currency.Id, kept = countryToCurrencies.ConvertAll(c => c.Id).ToArray() });
            foreach (CountryToCurrency countryToCurrency in countryToCurrencies)
            {
                countryToCurrency.CurrencyId = currency.Id;
                if (countryToCurrency.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE country_to_currency SET country_id = @countryId, is_primary = @primary WHERE country_to_currency_id = @id",
                        new { id = countryToCurrency.Id, countryId = countryToCurrency.CountryId, primary = countryToCurrency.Primary });
                }
                else
                {
                    SaveCountryToCurrency(countryToCurrency);
                }
            }
        }

        /// <summary>
        /// Deletes the currency with its country links.
        /// </summary>
        public void DeleteCurrency(Currency currency)
        {
            DataAccess.Execute(
                "DELETE FROM country_to_currency WHERE currency_id = @currencyId; DELETE FROM currency WHERE currency_id = @currencyId",
                new { currencyId = currency.Id });
        }

        #endregion

        #region Countries' currencies

        public CountryToCurrencyCollection GetCountryToCurrency(int countryId)
        {
            CountryToCurrencyCollection links = new CountryToCurrencyCollection();
            links.AddRange(DataAccess.Query(CountryToCurrencyColumns + " WHERE country_id = @countryId ORDER BY country_to_currency_id", new { countryId }, ReadCountryToCurrency));
            return links;
        }

        /// <summary>
        /// The country's link to the currency; one with Id 0 when there is none.
        /// </summary>
        public CountryToCurrency GetCountryToCurrency(int countryId, int currencyId)
        {
            return DataAccess.QuerySingle(
                CountryToCurrencyColumns + " WHERE country_id = @countryId AND currency_id = @currencyId", new { countryId, currencyId }, ReadCountryToCurrency)
                ?? new CountryToCurrency { CountryId = countryId, CurrencyId = currencyId };
        }

        public CountryToCurrencyCollection GetCountryToCurrencyByCurrencyId(int currencyId)
        {
            CountryToCurrencyCollection links = new CountryToCurrencyCollection();
            links.AddRange(DataAccess.Query(CountryToCurrencyColumns + " WHERE currency_id = @currencyId ORDER BY country_to_currency_id", new { currencyId }, ReadCountryToCurrency));
            return links;
        }

        public void SaveCountryToCurrency(CountryToCurrency countryToCurrency)
        {
            countryToCurrency.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO country_to_currency (country_id, currency_id, is_primary) VALUES (@countryId, @currencyId, @primary) RETURNING country_to_currency_id",
                new { countryId = countryToCurrency.CountryId, currencyId = countryToCurrency.CurrencyId, primary = countryToCurrency.Primary });
        }

        public void DeleteCountryToCurrency(int countryToCurrencyId)
        {
            DataAccess.Execute("DELETE FROM country_to_currency WHERE country_to_currency_id = @countryToCurrencyId", new { countryToCurrencyId });
        }

        #endregion

        #region Readers

        private static Currency ReadCurrency(IDataRecord record)
        {
            return new Currency
            {
                Id = record.Get<int>("currency_id"),
                Description = record.Get<string>("description"),
                LocalSymbol = record.Get<string>("local_symbol"),
                InternationalSymbol = record.Get<string>("international_symbol"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static CountryToCurrency ReadCountryToCurrency(IDataRecord record)
        {
            return new CountryToCurrency
            {
                Id = record.Get<int>("country_to_currency_id"),
                CountryId = record.Get<int>("country_id"),
                CurrencyId = record.Get<int>("currency_id"),
                Primary = record.Get<bool>("is_primary")
            };
        }

        #endregion

        #region Vendors

        /// <summary>
        /// The site's enabled vendors whose names start with the given text (all for an empty one).
        /// </summary>
        public VendorCollection GetVendorsBySiteId(int siteId, string vendorName)
        {
            VendorCollection vendors = new VendorCollection();
            vendors.AddRange(DataAccess.Query(
                "SELECT vendor_id, vendor_name FROM vendor WHERE site_id = @siteId AND enabled AND vendor_name ILIKE @name ORDER BY vendor_name",
                new { siteId, name = (vendorName ?? string.Empty) + "%" },
                r => new Vendor { Id = r.Get<int>("vendor_id"), Name = r.Get<string>("vendor_name") }));
            return vendors;
        }

        #endregion

        /// <summary>
        /// The products of the category, by name.
        /// </summary>
        public ProductCollection GetProductsByCategoryId(int categoryId)
        {
            ProductCollection products = new ProductCollection();
            products.AddRange(DataAccess.Query(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled FROM product p JOIN product_to_category pc ON pc.product_id = p.product_id " +
                "WHERE pc.category_id = @categoryId ORDER BY p.product_name",
                new { categoryId },
                ReadProduct));
            return products;
        }

        /// <summary>
        /// The product when it is in the category, else null.
        /// </summary>
        public Product GetProductByCategoryId(int categoryId, int productId)
        {
            return DataAccess.QuerySingle(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled FROM product p JOIN product_to_category pc ON pc.product_id = p.product_id " +
                "WHERE pc.category_id = @categoryId AND p.product_id = @productId",
                new { categoryId, productId },
                ReadProduct);
        }

        /// <summary>
        /// The vendors of the product (product_vendor), by name.
        /// </summary>
        public VendorCollection GetVendorsByProductId(int productId)
        {
            return QueryVendors(
                "SELECT v.vendor_id, v.site_id, v.vendor_name, v.enabled FROM vendor v JOIN product_vendor pv ON pv.vendor_id = v.vendor_id " +
                "WHERE pv.product_id = @productId ORDER BY v.vendor_name",
                new { productId });
        }

        /// <summary>
        /// At most count of the site's vendors whose names start with the text, by name.
        /// </summary>
        public VendorCollection GetFilteredVendors(int siteId, string text, int count)
        {
            return QueryVendors(
                "SELECT vendor_id, site_id, vendor_name, enabled FROM vendor WHERE site_id = @siteId AND vendor_name ILIKE @text || '%' ORDER BY vendor_name LIMIT @count",
                new { siteId, text, count });
        }

        /// <summary>
        /// At most count of the site's products whose names start with the text, by name.
        /// </summary>
        public ProductCollection GetFilteredProducts(int siteId, string text, int count)
        {
            ProductCollection products = new ProductCollection();
            products.AddRange(DataAccess.Query(
                "SELECT product_id, site_id, product_name, enabled FROM product WHERE site_id = @siteId AND product_name ILIKE @text || '%' ORDER BY product_name LIMIT @count",
                new { siteId, text, count },
                ReadProduct));
            return products;
        }

        private static VendorCollection QueryVendors(string sql, object args)
        {
            VendorCollection vendors = new VendorCollection();
            vendors.AddRange(DataAccess.Query(
                sql,
                args,
                r => new Vendor { Id = r.Get<int>("vendor_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("vendor_name"), Enabled = r.Get<bool>("enabled") }));
            return vendors;
        }


        private const string CompletenessColumns = "SELECT product_completeness_id, site_id, content_type_id, content_property_id, content_property_name, " +
            "completeness_score, incompleteness_score, enabled, count(*) OVER () AS total_count FROM product_completeness";

        public ProductCompleteness GetProductCompletenessById(int productCompletenessId)
        {
            return DataAccess.QuerySingle(CompletenessColumns + " WHERE product_completeness_id = @productCompletenessId", new { productCompletenessId }, ReadCompleteness);
        }

        public ProductCompletenessCollection GetProductCompleteness(int siteId, int pageSize, int pageIndex)
        {
            return SearchProductCompleteness(siteId, null, null, pageSize, pageIndex);
        }

        public ProductCompletenessCollection GetProductCompleteness(int siteId, ContentType contentType, int pageSize, int pageIndex)
        {
            return SearchProductCompleteness(siteId, contentType, null, pageSize, pageIndex);
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's product completeness properties of the content type (null: all) whose name
        /// holds searchText (its list sends it in brackets; null: all); TotalCount is the count of all matches.
        /// </summary>
        public ProductCompletenessCollection SearchProductCompleteness(int siteId, ContentType? contentType, string searchText, int pageSize, int pageIndex)
        {
            ProductCompletenessCollection list = new ProductCompletenessCollection();
            int total;
            list.AddRange(DataAccess.QueryPage(CompletenessColumns +
                " WHERE site_id = @siteId AND (@type::int IS NULL OR content_type_id = @type::int) " +
                "AND (@searchText::text IS NULL OR content_property_name ILIKE '%' || btrim(@searchText::text, '[]') || '%') " +
                "ORDER BY content_type_id, content_property_name OFFSET @offset LIMIT @pageSize",
                new { siteId, type = (int?)contentType, searchText, offset = (pageIndex - 1) * pageSize, pageSize }, ReadCompleteness, out total));
            list.TotalCount = total;
            return list;
        }

        /// <summary>
        /// Inserts the property (Id 0) or updates it; a property the site has already is a ConstraintException.
        /// </summary>
        public void SaveProductCompleteness(ProductCompleteness completeness)
        {
            completeness.Id = (int)DataAccess.ExecuteScalar(completeness.Id == 0
                ? "INSERT INTO product_completeness (site_id, content_type_id, content_property_id, content_property_name, completeness_score, incompleteness_score, enabled) " +
                  "VALUES (@SiteId, @type, @ContentPropertyId, @ContentPropertyName, @CompletenessScore, @IncompletenessScore, @Enabled) RETURNING product_completeness_id"
                : "UPDATE product_completeness SET content_type_id = @type, content_property_id = @ContentPropertyId, content_property_name = @ContentPropertyName, " +
                  "completeness_score = @CompletenessScore, incompleteness_score = @IncompletenessScore, enabled = @Enabled WHERE product_completeness_id = @Id RETURNING product_completeness_id",
                new { completeness.Id, completeness.SiteId, type = (int)completeness.ContentType, completeness.ContentPropertyId, completeness.ContentPropertyName,
                    completeness.CompletenessScore, completeness.IncompletenessScore, completeness.Enabled });
        }

        public void DeleteProductCompletenessById(int productCompletenessId)
        {
            DataAccess.Execute("DELETE FROM product_completeness WHERE product_completeness_id = @productCompletenessId", new { productCompletenessId });
        }

        private static ProductCompleteness ReadCompleteness(IDataRecord r)
        {
            return new ProductCompleteness
            {
                Id = r.Get<int>("product_completeness_id"),
                SiteId = r.Get<int>("site_id"),
                ContentType = (ContentType)r.Get<int>("content_type_id"),
                ContentPropertyId = r.Get<int>("content_property_id"),
                ContentPropertyName = r.Get<string>("content_property_name"),
                CompletenessScore = r.Get<int>("completeness_score"),
                IncompletenessScore = r.Get<int>("incompleteness_score"),
                Enabled = r.Get<bool>("enabled")
            };
        }


        /// <summary>
        /// The columns that an uploaded product template must have (header row, any case).
        /// </summary>
        public const string ProductUploadTemplateMandatoryFields = "Product Id,Product Name,Catalog Number";

        /// <summary>
        /// The site's specification type of this name (any case), or null.
        /// </summary>
        public SpecificationType GetSpecificationType(int siteId, string specType)
        {
            return DataAccess.QuerySingle(SpecificationTypeColumns + " WHERE site_id = @siteId AND lower(spec_type) = lower(@specType)", new { siteId, specType }, ReadSpecificationType);
        }

        public SpecificationTypeCollection GetSpecificationTypeBySiteId(int siteId)
        {
            return SpecificationTypes(SpecificationTypeColumns + " WHERE site_id = @siteId ORDER BY spec_type", new { siteId });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's specification types whose name holds searchText (null: all); TotalCount is
        /// the count of all matches.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypesBySiteIdPageIndexPageSize(int siteId, int pageIndex, int pageSize, string searchText)
        {
            SpecificationTypeCollection types = new SpecificationTypeCollection();
            int total;
            types.AddRange(DataAccess.QueryPage(
                SpecificationTypeColumns.Replace(" FROM ", ", count(*) OVER () AS total_count FROM ") +
                " WHERE site_id = @siteId AND (@searchText::text IS NULL OR spec_type ILIKE '%' || @searchText::text || '%') ORDER BY spec_type OFFSET @offset LIMIT @pageSize",
                new { siteId, searchText, offset = (pageIndex - 1) * pageSize, pageSize },
                ReadSpecificationType,
                out total));
            types.TotalCount = total;
            return types;
        }

        /// <summary>
        /// Inserts the specification type (Id 0) or updates it; a name that the site already has is a ConstraintException.
        /// </summary>
        public void SaveSpecificationType(SpecificationType specificationType)
        {
            var args = new
            {
                specificationType.Id,
                specificationType.SiteId,
                specificationType.SpecType,
                specificationType.ValidationExpression,
                specificationType.Enabled,
                specificationType.SearchEnabled,
                specificationType.IsVisible,
                specificationType.IsExpandedView,
                specificationType.DisplayEmpty,
                specificationType.AutoTruncateElasticSearch
            };
            if (specificationType.Id == 0)
            {
                specificationType.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO specification_type (site_id, spec_type, validation_expression, enabled, search_enabled, is_visible, is_expanded_view, display_empty, " +
                    "auto_truncate_elastic_search) VALUES (@SiteId, @SpecType, @ValidationExpression, @Enabled, @SearchEnabled, @IsVisible, @IsExpandedView, " +
                    "@DisplayEmpty, @AutoTruncateElasticSearch) RETURNING specification_type_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE specification_type SET spec_type = @SpecType, validation_expression = @ValidationExpression, enabled = @Enabled, " +
                    "search_enabled = @SearchEnabled, is_visible = @IsVisible, is_expanded_view = @IsExpandedView, display_empty = @DisplayEmpty, " +
                    "auto_truncate_elastic_search = @AutoTruncateElasticSearch WHERE specification_type_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// The specification types of the categories, each with the category's settings, in the categories' sort order.
        /// </summary>
        public SpecificationInformationCollection GetSpecificationInformation(int[] categoryIds)
        {
            SpecificationInformationCollection specifications = new SpecificationInformationCollection();
            specifications.AddRange(DataAccess.Query(
                "SELECT cst.category_specification_type_id, cst.category_id, cst.enabled AS category_enabled, cst.sort_order, cst.show_in_matrix, cst.display_name, " +
                "cst.spec_display_length, cst.css_width, cst.show_in_horizontal_matrix, st.specification_type_id, st.site_id, st.spec_type, st.validation_expression, " +
                "st.enabled, st.search_enabled, st.is_visible, st.is_expanded_view, st.display_empty, st.auto_truncate_elastic_search " +
                "FROM category_specification_type cst JOIN specification_type st ON st.specification_type_id = cst.specification_type_id " +
                "WHERE cst.category_id = ANY (@categoryIds) ORDER BY cst.category_id, cst.sort_order, st.spec_type",
                new { categoryIds },
                r => new SpecificationInformation
                {
                    SpecificationType = ReadSpecificationType(r),
                    CategorySpecificationType = new CategorySpecificationType
                    {
                        Id = r.Get<int>("category_specification_type_id"),
                        CategoryId = r.Get<int>("category_id"),
                        SpecificationTypeId = r.Get<int>("specification_type_id"),
                        Enabled = r.Get<bool>("category_enabled"),
                        SortOrder = r.Get<int>("sort_order"),
                        ShowInMatrix = r.Get<bool>("show_in_matrix"),
                        DisplayName = r.Get<string>("display_name"),
                        SpecDisplayLength = r.Get<int>("spec_display_length"),
                        CssWidth = r.Get<double>("css_width"),
                        ShowInHorizontalMatrix = r.Get<bool>("show_in_horizontal_matrix")
                    }
                }));
            return specifications;
        }

        /// <summary>
        /// Removes a specification type from its category.
        /// </summary>
        public void DeleteCategorySpecification(int categorySpecificationTypeId)
        {
            DataAccess.Execute("DELETE FROM category_specification_type WHERE category_specification_type_id = @categorySpecificationTypeId", new { categorySpecificationTypeId });
        }

        #region Products

        /// <summary>
        /// The count of the category's products of the status (Enabled, Disabled or All).
        /// </summary>
        public int GetAllProductCountByCategoryId(int categoryId, ProductStatus productStatus)
        {
            return new CategoryService().GetNoOfProducts(categoryId, productStatus);
        }

        /// <summary>
        /// The count of the category's products: all of them, or the enabled (live) ones.
        /// </summary>
        public int GetProductCountByCategoryId(bool allProducts, int categoryId)
        {
            return this.GetAllProductCountByCategoryId(categoryId, allProducts ? ProductStatus.All : ProductStatus.Enabled);
        }

        /// <summary>
        /// Whether the product can stay in a category of the matrix type: no other enabled category of the product is a matrix of
        /// the other kind (vertical or category matrix).
        /// </summary>
        public bool IsMatchingProductCategoryType(int productId, MatrixType matrixType)
        {
            return !(bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM product_category pc JOIN category c ON c.category_id = pc.category_id WHERE pc.product_id = @productId " +
                "AND pc.enabled AND c.matrix_type_id = ANY (@matrixTypes) AND c.matrix_type_id <> @matrixType)",
                new { productId, matrixType = (int)matrixType, matrixTypes = new[] { (int)MatrixType.VerticalMatrix, (int)MatrixType.CategoryMatrix } });
        }

        #endregion

        #region Excel files

        /// <summary>
        /// Writes the product template of a category: a row for each of its products of the status, with the mandatory columns and
        /// (unless simplified) the URL, rank and the category's specification types. Returns the file's path.
        /// </summary>
        public string CreateProductExcelForCategory(ExcelDownloadInformation downloadInformation)
        {
            List<string> columns = ProductUploadTemplateMandatoryFields.Split(',').ToList();
            List<SpecificationInformation> specifications = new List<SpecificationInformation>();
            if (!downloadInformation.IsSimplified)
            {
                columns.AddRange(new[] { "Url Name", "Url", "Rank" });
                specifications = this.GetSpecificationInformation(new[] { downloadInformation.ContentId }).ToList();
                columns.AddRange(specifications.Select(s => s.SpecificationType.SpecType));
            }

            List<object[]> rows = ReadProducts(downloadInformation.ContentId, downloadInformation.ProductStatus, specifications);
            return WriteExcel(downloadInformation, "ProductBook", columns, rows.Select(r => r.Take(columns.Count).ToArray()));
        }

        /// <summary>
        /// Writes the report of a category's products: all of them (RequestedReport AllProducts) or the live ones. Returns the
        /// file's path.
        /// </summary>
        public string CreateProductExcelReportForCategory(ExcelDownloadInformation downloadInformation)
        {
            ProductStatus status = downloadInformation.RequestedReport == "LiveProducts" ? ProductStatus.Enabled : ProductStatus.All;
            List<string> columns = new List<string> { "Product Id", "Product Name", "Catalog Number", "Url Name", "Url", "Rank", "Enabled" };
            List<object[]> rows = ReadProducts(downloadInformation.ContentId, status, new List<SpecificationInformation>());
            return WriteExcel(downloadInformation, downloadInformation.RequestedReport ?? "Products", columns, rows);
        }

        /// <summary>
        /// Makes the content's completeness factors those of the list.
        /// </summary>
        public void SaveProductCompletenessFactors(ContentType contentType, int contentId, ProductCompletenessFactorCollection factors)
        {
            DataAccess.Execute(
                "DELETE FROM product_completeness_factor WHERE content_type_id = @contentType AND content_id = @contentId AND NOT (product_completeness_factor_id = ANY (@keep))",
                new { contentType = (int)contentType, contentId, keep = factors.Select(f => f.Id).Where(id => id > 0).ToArray() });
            foreach (ProductCompletenessFactor factor in factors)
            {
                factor.ContentType = contentType;
                factor.ContentId = contentId;
                var args = new
                {
                    factor.Id,
                    ContentType = (int)contentType,
                    contentId,
                    FactorContentType = (int)factor.FactorContentType,
                    factor.FactorContentId,
                    factor.FactorContentName,
                    factor.CompletenessScore,
                    factor.IncompletenessScore,
                    factor.Enabled
                };
                if (factor.Id == 0)
                {
                    factor.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO product_completeness_factor (content_type_id, content_id, factor_content_type_id, factor_content_id, factor_content_name, " +
                        "completeness_score, incompleteness_score, enabled) VALUES (@ContentType, @contentId, @FactorContentType, @FactorContentId, @FactorContentName, " +
                        "@CompletenessScore, @IncompletenessScore, @Enabled) RETURNING product_completeness_factor_id",
                        args);
                }
                else
                {
                    DataAccess.Execute(
                        "UPDATE product_completeness_factor SET factor_content_type_id = @FactorContentType, factor_content_id = @FactorContentId, " +
                        "factor_content_name = @FactorContentName, completeness_score = @CompletenessScore, incompleteness_score = @IncompletenessScore, " +
                        "enabled = @Enabled WHERE product_completeness_factor_id = @Id",
                        args);
                }
            }
        }

        #endregion


        /// <summary>
        /// The category's products of the status: id, name, catalog number, URL name, URL, rank, enabled, then the values of the
        /// specification types.
        /// </summary>
        private static List<object[]> ReadProducts(int categoryId, ProductStatus status, List<SpecificationInformation> specifications)
        {
            int[] specificationTypeIds = specifications.Select(s => s.SpecificationType.Id).ToArray();
            return DataAccess.Query(
                "SELECT p.product_id, p.product_name, p.catalog_number, p.url_name, p.url, p.rank, p.enabled, " +
                "ARRAY(SELECT coalesce((SELECT ps.specification_value FROM product_specification ps WHERE ps.product_id = p.product_id " +
                "AND ps.specification_type_id = t.id), '') FROM unnest(@specificationTypeIds::int[]) WITH ORDINALITY AS t (id, n) ORDER BY t.n) AS specification_values " +
                "FROM product p JOIN product_category pc ON pc.product_id = p.product_id WHERE pc.category_id = @categoryId " +
                "AND (@status = 3 OR p.enabled = (@status = 1)) ORDER BY p.product_name, p.product_id",
                new { categoryId, status = (int)status, specificationTypeIds },
                r => new object[]
                {
                    r.Get<int>("product_id"),
                    r.Get<string>("product_name"),
                    r.Get<string>("catalog_number"),
                    r.Get<string>("url_name"),
                    r.Get<string>("url"),
                    r.Get<int>("rank"),
                    r.Get<bool>("enabled")
                }.Concat(r.Get<string[]>("specification_values")).ToArray());
        }

        /// <summary>
        /// Writes a header row and the rows into a new workbook of the download's format in ~/App_Data/Excel; returns its path.
        /// </summary>
        private static string WriteExcel(ExcelDownloadInformation downloadInformation, string name, List<string> columns, IEnumerable<object[]> rows)
        {
            string folder = HostingEnvironment.MapPath("~/App_Data/Excel") ?? Path.Combine(Path.GetTempPath(), "Excel");
            Directory.CreateDirectory(folder);
            bool xls = downloadInformation.ExcelFormat == ExcelFormat.Excel2003;
            string path = Path.Combine(
                folder,
                string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2:yyyyMMdd_HHmmss}.{3}", name, downloadInformation.ContentId, DateTime.Now, xls ? "xls" : "xlsx"));
            using (ExcelEngine engine = new ExcelEngine())
            {
                IWorkbook workbook = engine.Excel.Workbooks.Create(1);
                workbook.Version = xls ? ExcelVersion.Excel97to2003 : ExcelVersion.Excel2007;
                IWorksheet sheet = workbook.Worksheets[0];
                for (int c = 0; c < columns.Count; c++)
                {
                    sheet.Range[1, c + 1].Value = columns[c];
                    sheet.Range[1, c + 1].CellStyle.Font.Bold = true;
                }

                int row = 2;
                foreach (object[] values in rows)
                {
                    for (int c = 0; c < values.Length; c++)
                    {
                        sheet.Range[row, c + 1].Value = Convert.ToString(values[c], CultureInfo.InvariantCulture);
                    }

                    row++;
                }

                workbook.SaveAs(path);
                workbook.Close();
            }

            return path;
        }

        private static SpecificationTypeCollection SpecificationTypes(string sql, object args)
        {
            SpecificationTypeCollection types = new SpecificationTypeCollection();
            types.AddRange(DataAccess.Query(sql, args, ReadSpecificationType));
            types.TotalCount = types.Count;
            return types;
        }

        #region Autocompletes and pickers (J33)

        /// <summary>
        /// The site's vendors whose names start with the text (any case), by name, at most as many as an autocomplete offers.
        /// </summary>
        public VendorCollection GetFilteredVendors(int siteId, string text)
        {
            return this.GetVendorsBySiteIdLikeVendorName(siteId, text, null, AutoCompleteCount, null);
        }

        /// <summary>
        /// At most pageSize of the site's vendors whose names or internal names start with the text (any case), enabled or not
        /// (either for null), the parent vendors only (parentVendorOnly true), by name.
        /// </summary>
        public VendorCollection GetVendorsBySiteIdLikeVendorName(int siteId, string vendorName, bool? enabled, int pageSize, bool? parentVendorOnly)
        {
            VendorCollection vendors = new VendorCollection();
            vendors.AddRange(DataAccess.Query(
                PickerVendorColumns + " WHERE site_id = @siteId AND (vendor_name ILIKE @vendorName || '%' OR internal_name ILIKE @vendorName || '%') " +
                "AND (@enabled::boolean IS NULL OR enabled = @enabled) AND (@parentVendorOnly::boolean IS NOT TRUE OR parent_vendor_id IS NULL) " +
                "ORDER BY vendor_name, vendor_id LIMIT @pageSize",
                new { siteId, vendorName = vendorName ?? string.Empty, enabled, pageSize, parentVendorOnly },
                ReadPickerVendor));
            return vendors;
        }

        /// <summary>
        /// Rows StartIndex to EndIndex (from 1) by name of the site's vendors of the query (id, start of the name, kind, enabled), with
        /// the count of all in TotalCount.
        /// </summary>
        public VendorCollection GetVendors(VendorListQueryParameter query)
        {
            VendorCollection vendors = new VendorCollection();
            int total;
            vendors.AddRange(DataAccess.QueryPage(
                PickerVendorColumns.Replace(" FROM ", ", count(*) OVER () AS total_count FROM ") + " WHERE site_id = @SiteId " +
                "AND (@VendorId = 0 OR vendor_id = @VendorId) AND (coalesce(@VendorName::text, '') = '' OR vendor_name ILIKE @VendorName::text || '%') " +
                "AND (@vendorType = 0 OR (@vendorType = 1) = (parent_vendor_id IS NULL)) AND (@Enabled::boolean IS NULL OR enabled = @Enabled) " +
                "ORDER BY vendor_name, vendor_id OFFSET @offset LIMIT @count",
                new
                {
                    query.SiteId,
                    query.VendorId,
                    query.VendorName,
                    vendorType = (int)query.VendorType,
                    query.Enabled,
                    offset = Math.Max(query.StartIndex - 1, 0),
                    count = Math.Max(query.EndIndex - query.StartIndex + 1, 0)
                },
                ReadPickerVendor,
                out total));
            vendors.TotalCount = total;
            return vendors;
        }

        /// <summary>
        /// At most pageSize of the site's products whose names start with the text (any case), by name: enabled or not (either for
        /// null), of the category, of the status, of the vendor, without the parent products or the products related to a parent.
        /// </summary>
        public ProductCollection GetProductsBySiteIdLikeProductName(int siteId, string productName, bool? enabled, int? categoryId, int pageSize, int? status,
            bool? excludeParent, bool? excludeParentChild, int? vendorId)
        {
            ProductCollection products = new ProductCollection();
            products.AddRange(DataAccess.Query(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled " + PickerProducts + " AND p.product_name ILIKE @productName || '%' " +
                "ORDER BY p.product_name, p.product_id LIMIT @pageSize",
                new
                {
                    siteId,
                    productName = productName ?? string.Empty,
                    enabled,
                    categoryId,
                    status,
                    vendorId,
                    excludeParent = excludeParent ?? false,
                    excludeParentChild = excludeParentChild ?? false,
                    pageSize
                },
                ReadProduct));
            return products;
        }

        /// <summary>
        /// Rows StartIndex to EndIndex (from 1) by name of the site's products of the query (category, vendor, enabled, status,
        /// without parents or their products), with the count of all in TotalCount.
        /// </summary>
        public ProductCollection GetProducts(ProductListQueryParameter query)
        {
            ProductCollection products = new ProductCollection { TotalCount = 0 };
            int total;
            products.AddRange(DataAccess.QueryPage(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled, count(*) OVER () AS total_count " + PickerProducts +
                " ORDER BY p.product_name, p.product_id OFFSET @offset LIMIT @count",
                new
                {
                    siteId = query.SiteId,
                    enabled = query.Enabled,
                    categoryId = query.CategoryId,
                    status = (int?)query.Status,
                    vendorId = query.VendorId,
                    excludeParent = query.ExcludeParentProducts,
                    excludeParentChild = query.ExcludeParentChildProducts,
                    offset = Math.Max(query.StartIndex - 1, 0),
                    count = Math.Max(query.EndIndex - query.StartIndex + 1, 0)
                },
                ReadProduct,
                out total));
            products.TotalCount = total;
            return products;
        }

        /// <summary>
        /// At most pageSize of the site's compression groups whose names start with the text (any case), by name.
        /// </summary>
        public ProductCompressionGroupCollection GetProductCompressionGroups(string groupName, int siteId, int pageSize)
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            groups.AddRange(DataAccess.Query(
                CompressionGroupColumns + " WHERE site_id = @siteId AND group_name ILIKE @groupName || '%' ORDER BY group_name LIMIT @pageSize",
                new { siteId, groupName = groupName ?? string.Empty, pageSize },
                ReadCompressionGroup));
            return groups;
        }

        /// <summary>
        /// At most pageSize of the site's specification types whose names start with the text (any case), by name.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypes(int siteId, string specificationType, int pageSize)
        {
            return SpecificationTypes(
                SpecificationTypeColumns + " WHERE site_id = @siteId AND spec_type ILIKE @specificationType || '%' ORDER BY spec_type LIMIT @pageSize",
                new { siteId, specificationType = specificationType ?? string.Empty, pageSize });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's specification types by name, with the count of all.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypes(int siteId, int pageIndex, int pageSize)
        {
            return this.GetSpecificationTypesBySiteIdPageIndexPageSize(siteId, pageIndex, pageSize, null);
        }

        /// <summary>
        /// The specification types of the category (category_specification_type) in its order, enabled or not (either for null).
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypesByCategoryId(int categoryId, bool? enabled)
        {
            return SpecificationTypes(
                "SELECT s.specification_type_id, s.site_id, s.spec_type, s.enabled FROM specification_type s " +
                "JOIN category_specification_type c ON c.specification_type_id = s.specification_type_id WHERE c.category_id = @categoryId " +
                "AND (@enabled::boolean IS NULL OR c.enabled = @enabled) ORDER BY c.sort_order, s.spec_type",
                new { categoryId, enabled });
        }

        /// <summary>
        /// The multimedia item, or null.
        /// </summary>
        public ProductMultimediaItem GetProductMultimediaItem(int productMultimediaItemId)
        {
            return DataAccess.QuerySingle(
                "SELECT product_multimedia_item_id, product_id, sort_order FROM product_multimedia_item WHERE product_multimedia_item_id = @productMultimediaItemId",
                new { productMultimediaItemId },
                r => new ProductMultimediaItem
                {
                    Id = r.Get<int>("product_multimedia_item_id"),
                    ProductId = r.Get<int>("product_id"),
                    SortOrder = r.Get<int>("sort_order")
                });
        }

        /// <summary>
        /// Saves the multimedia item's order; true when the item was there.
        /// </summary>
        public bool SaveProductMultimediaItem(ProductMultimediaItem item)
        {
            return DataAccess.Execute(
                "UPDATE product_multimedia_item SET sort_order = @SortOrder WHERE product_multimedia_item_id = @Id", new { item.Id, item.SortOrder }) > 0;
        }

        /// <summary>
        /// Suggestions that a vendor autocomplete offers (AjaxService.GetVendors).
        /// </summary>
        private const int AutoCompleteCount = 10;

        private const string PickerVendorColumns = "SELECT vendor_id, site_id, vendor_name, internal_name, enabled, parent_vendor_id FROM vendor";

        /// <summary>
        /// The site's products that the pickers' filters keep (@enabled, @categoryId, @status, @vendorId: null for any; @excludeParent,
        /// @excludeParentChild).
        /// </summary>
        private const string PickerProducts =
            "FROM product p WHERE p.site_id = @siteId AND (@enabled::boolean IS NULL OR p.enabled = @enabled) " +
            "AND (@categoryId::integer IS NULL OR EXISTS (SELECT 1 FROM product_to_category pc WHERE pc.product_id = p.product_id AND pc.category_id = @categoryId)) " +
            "AND (@status::integer IS NULL OR p.status_id = @status) " +
            "AND (@vendorId::integer IS NULL OR EXISTS (SELECT 1 FROM product_vendor pv WHERE pv.product_id = p.product_id AND pv.vendor_id = @vendorId)) " +
            "AND NOT (@excludeParent AND EXISTS (SELECT 1 FROM product_to_product pp WHERE pp.parent_product_id = p.product_id)) " +
            "AND NOT (@excludeParentChild AND EXISTS (SELECT 1 FROM product_to_product pp WHERE pp.product_id = p.product_id))";

        private static Vendor ReadPickerVendor(IDataRecord record)
        {
            return new Vendor
            {
                Id = record.Get<int>("vendor_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("vendor_name"),
                InternalName = record.Get<string>("internal_name"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion
    }
}
