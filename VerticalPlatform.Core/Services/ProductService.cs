using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Web.Hosting;
using System;
using Syncfusion.XlsIO;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Helpers;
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
            return DataAccess.QuerySingle(ProductColumns + " WHERE p.product_id = @productId", new { productId }, ReadFullProduct);
        }

        public ProductCollection GetProductsByProductCompressionGroupId(int productCompressionGroupId)
        {
            ProductCollection products = new ProductCollection();
            products.AddRange(DataAccess.Query(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled FROM product p JOIN product_compression_group_to_product gp ON gp.product_id = p.product_id " +
                "WHERE gp.product_compression_group_id = @productCompressionGroupId ORDER BY p.product_name",
                new { productCompressionGroupId },
                ReadProduct));
            return products;
        }

        public Vendor GetVendor(int vendorId)
        {
            return DataAccess.QuerySingle(
                "SELECT vendor_id, site_id, vendor_name, enabled, internal_name FROM vendor WHERE vendor_id = @vendorId",
                new { vendorId },
                ReadVendor);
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
                "SELECT EXISTS (SELECT 1 FROM product_to_category pc JOIN category c ON c.category_id = pc.category_id WHERE pc.product_id = @productId " +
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
                "FROM product p JOIN product_to_category pc ON pc.product_id = p.product_id WHERE pc.category_id = @categoryId " +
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

        #region Products (J19)

        private const string ProductColumns = "SELECT p.product_id, p.site_id, p.product_name, p.enabled, p.catalog_number, p.rank, p.default_rank, p.search_rank, " +
            "p.default_search_rank, p.business_value, p.hidden, p.product_type_id, p.status_id, p.show_in_matrix, p.show_detail_page, p.ignore_in_rapid, p.has_image FROM product p";

        private const string ProductVendorColumns = "SELECT pv.product_vendor_id, pv.product_id, pv.vendor_id, pv.is_manufacturer, pv.is_seller, pv.show_get_quote, " +
            "pv.lead_enabled, pv.enabled FROM product_vendor pv";

        private const string SpecificationColumns = "s.specification_value, s.content_type_id, s.enabled AS specification_enabled, s.display_options, s.sort_order, " +
            "st.specification_type_id, st.site_id, st.spec_type, st.validation_expression, st.enabled, st.search_enabled, st.is_visible, st.is_expanded_view, " +
            "st.display_empty, st.auto_truncate_elastic_search";

        /// <summary>
        /// The product list's columns that it sorts by (the grid's sort expressions) and the product table's columns.
        /// </summary>
        private static readonly Dictionary<string, string> ProductSortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Id", "p.product_id" },
            { "Name", "p.product_name" },
            { "CatalogNumber", "p.catalog_number" },
            { "Enabled", "p.enabled" }
        };

        /// <summary>
        /// Rows StartIndex to EndIndex (from 1) of the site's products that match the query's filters (id; category; vendor of the product;
        /// name and catalog number containing the texts), sorted by the query's column and order, with the count of all in TotalCount.
        /// </summary>
        public ProductCollection GetProducts(ProductListQueryParameter query)
        {
            string sortColumn;
            if (query.SortColumn == null || !ProductSortColumns.TryGetValue(query.SortColumn, out sortColumn))
            {
                sortColumn = "p.product_id";
            }

            string direction = string.Equals(query.SortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            ProductCollection products = new ProductCollection { TotalCount = 0 };
            int totalCount;
            products.AddRange(DataAccess.QueryPage(
                ProductColumns.Replace(" FROM product p", ", count(*) OVER () AS total_count FROM product p") + " WHERE p.site_id = @SiteId " +
                "AND (@ProductId::integer IS NULL OR p.product_id = @ProductId) " +
                "AND (@CategoryId::integer IS NULL OR EXISTS (SELECT 1 FROM product_to_category pc WHERE pc.product_id = p.product_id AND pc.category_id = @CategoryId)) " +
                "AND (@VendorId::integer IS NULL OR EXISTS (SELECT 1 FROM product_vendor pv WHERE pv.product_id = p.product_id AND pv.vendor_id = @VendorId)) " +
                "AND (@ProductName::text IS NULL OR p.product_name ILIKE '%' || @ProductName || '%') " +
                "AND (@CatalogNumber::text IS NULL OR p.catalog_number ILIKE '%' || @CatalogNumber || '%') " +
                "ORDER BY " + sortColumn + " " + direction + ", p.product_id OFFSET @skip LIMIT @take",
                new
                {
                    query.SiteId,
                    query.ProductId,
                    query.CategoryId,
                    query.VendorId,
                    query.ProductName,
                    query.CatalogNumber,
                    skip = Math.Max(query.StartIndex - 1, 0),
                    take = Math.Max(query.EndIndex - query.StartIndex + 1, 0)
                },
                ReadFullProduct,
                out totalCount));
            products.TotalCount = totalCount;
            return products;
        }

        /// <summary>
        /// Adds (Id 0; Id is set to the new row's) or updates the product's own columns.
        /// </summary>
        public void SaveProduct(Product product)
        {
            var args = new
            {
                product.Id,
                product.SiteId,
                product.Name,
                product.Enabled,
                product.CatalogNumber,
                product.Rank,
                product.DefaultRank,
                product.SearchRank,
                product.DefaultSearchRank,
                product.BusinessValue,
                product.Hidden,
                productType = (int)product.ProductType,
                status = (int)product.Status,
                product.ShowInMatrix,
                product.ShowDetailPage,
                product.IgnoreInRapid,
                product.HasImage
            };
            if (product.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE product SET product_name = @Name, enabled = @Enabled, catalog_number = @CatalogNumber, rank = @Rank, default_rank = @DefaultRank, " +
                    "search_rank = @SearchRank, default_search_rank = @DefaultSearchRank, business_value = @BusinessValue, hidden = @Hidden, " +
                    "product_type_id = @productType, status_id = @status, show_in_matrix = @ShowInMatrix, show_detail_page = @ShowDetailPage, " +
                    "ignore_in_rapid = @IgnoreInRapid, has_image = @HasImage, content_modified = TRUE, modified = now() AT TIME ZONE 'utc' WHERE product_id = @Id",
                    args);
            }
            else
            {
                product.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product (site_id, product_name, enabled, catalog_number, rank, default_rank, search_rank, default_search_rank, business_value, hidden, " +
                    "product_type_id, status_id, show_in_matrix, show_detail_page, ignore_in_rapid, has_image, content_modified) VALUES (@SiteId, @Name, @Enabled, " +
                    "@CatalogNumber, @Rank, @DefaultRank, @SearchRank, @DefaultSearchRank, @BusinessValue, @Hidden, @productType, @status, @ShowInMatrix, " +
                    "@ShowDetailPage, @IgnoreInRapid, @HasImage, TRUE) RETURNING product_id",
                    args);
            }
        }

        /// <summary>
        /// The manufacturers' links of the products (ids separated by commas).
        /// </summary>
        public ProductVendorCollection GetManufacturers(string productIds)
        {
            ProductVendorCollection productVendors = new ProductVendorCollection();
            productVendors.AddRange(DataAccess.Query(
                ProductVendorColumns + " WHERE pv.product_id = ANY (@productIds) AND pv.is_manufacturer ORDER BY pv.product_id",
                new { productIds = Ids(productIds) },
                ReadProductVendor));
            return productVendors;
        }

        /// <summary>
        /// The vendors (ids separated by commas), by id.
        /// </summary>
        public Dictionary<int, Vendor> GetVendors(string vendorIds)
        {
            return DataAccess.Query(
                "SELECT vendor_id, site_id, vendor_name, enabled, internal_name FROM vendor WHERE vendor_id = ANY (@vendorIds)",
                new { vendorIds = Ids(vendorIds) },
                ReadVendor).ToDictionary(v => v.Id);
        }

        /// <summary>
        /// The products' (ids separated by commas) values of the site's specification type of that name, by product id.
        /// </summary>
        public Dictionary<int, Specification> GetSpecificationsBySpecificationType(string productIds, string specificationType, int siteId)
        {
            return DataAccess.Query(
                "SELECT s.product_specification_id, s.product_id, s.specification_type_id, s.specification_value, s.content_type_id, s.enabled, s.display_options, " +
                "s.sort_order FROM product_specification s JOIN specification_type st ON st.specification_type_id = s.specification_type_id " +
                "WHERE s.product_id = ANY (@productIds) AND st.site_id = @siteId AND lower(st.spec_type) = lower(@specificationType)",
                new { productIds = Ids(productIds), specificationType, siteId },
                r => new Specification
                {
                    Id = r.Get<int>("product_specification_id"),
                    ContentId = r.Get<int>("product_id"),
                    SpecificationTypeId = r.Get<int>("specification_type_id"),
                    SpecificationValue = r.Get<string>("specification_value"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    Enabled = r.Get<bool>("enabled"),
                    DisplayOptions = r.Get<int>("display_options"),
                    SortOrder = r.Get<int>("sort_order")
                }).ToDictionary(s => s.ContentId);
        }

        public ProductParameterCollection GetProductParametersByProductId(int productId)
        {
            ProductParameterCollection parameters = new ProductParameterCollection();
            parameters.AddRange(DataAccess.Query(
                "SELECT product_parameter_id, product_id, parameter_type_id, parameter_value, enabled FROM product_parameter WHERE product_id = @productId " +
                "ORDER BY parameter_type_id",
                new { productId },
                r => new ProductParameter
                {
                    Id = r.Get<int>("product_parameter_id"),
                    ProductId = r.Get<int>("product_id"),
                    ParameterType = (ParameterType)r.Get<int>("parameter_type_id"),
                    ParameterValue = r.Get<string>("parameter_value"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return parameters;
        }

        /// <summary>
        /// The product's vendors with their prices (each with its locations), the manufacturer first.
        /// </summary>
        public ProductVendorInformationCollection GetAdminProductVendorInformationByProductId(int productId)
        {
            ProductVendorInformationCollection vendors = new ProductVendorInformationCollection();
            vendors.AddRange(DataAccess.Query(
                ProductVendorColumns.Replace(" FROM", ", v.site_id, v.vendor_name, v.internal_name, v.enabled AS vendor_enabled FROM") +
                " JOIN vendor v ON v.vendor_id = pv.vendor_id WHERE pv.product_id = @productId ORDER BY pv.is_manufacturer DESC, v.vendor_name",
                new { productId },
                r => new ProductVendorInformation
                {
                    ProductVendor = ReadProductVendor(r),
                    Vendor = new Vendor
                    {
                        Id = r.Get<int>("vendor_id"),
                        SiteId = r.Get<int>("site_id"),
                        Name = r.Get<string>("vendor_name"),
                        InternalName = r.Get<string>("internal_name"),
                        Enabled = r.Get<bool>("vendor_enabled")
                    }
                }));
            LocationService locationService = new LocationService();
            foreach (ProductVendorInformation vendor in vendors)
            {
                vendor.PriceInformations.AddRange(DataAccess.Query(
                    "SELECT product_vendor_price_id, product_vendor_id, price, currency_id, enabled FROM product_vendor_price WHERE product_vendor_id = @id " +
                    "ORDER BY product_vendor_price_id",
                    new { id = vendor.ProductVendor.Id },
                    r => new ProductVendorPriceInformation
                    {
                        Price = new ProductVendorPrice
                        {
                            Id = r.Get<int>("product_vendor_price_id"),
                            ProductVendorId = r.Get<int>("product_vendor_id"),
                            Price = r.Get<decimal>("price"),
                            CurrencyId = r.Get<int>("currency_id"),
                            Enabled = r.Get<bool>("enabled")
                        }
                    }));
                foreach (ProductVendorPriceInformation price in vendor.PriceInformations)
                {
                    price.UpdatedLocations.AddRange(locationService.GetContentLocations(ContentType.ProductVendorPrice, price.Price.Id));
                }
            }

            return vendors;
        }

        /// <summary>
        /// The specifications of a product or a model (contentType Product or Model), each with its type, in their sort order.
        /// </summary>
        public SpecificationInformationCollection GetSpecificationInformation(ContentType contentType, int contentId)
        {
            bool model = contentType == ContentType.Model;
            SpecificationInformationCollection specifications = new SpecificationInformationCollection();
            specifications.AddRange(DataAccess.Query(
                "SELECT s." + (model ? "model_specification_id" : "product_specification_id") + " AS specification_id, s." + (model ? "model_id" : "product_id") +
                " AS content_id, " + SpecificationColumns + " FROM " + (model ? "model_specification" : "product_specification") + " s " +
                "JOIN specification_type st ON st.specification_type_id = s.specification_type_id WHERE s." + (model ? "model_id" : "product_id") + " = @contentId " +
                "ORDER BY s.sort_order, st.spec_type",
                new { contentId },
                ReadSpecificationInformation));
            return specifications;
        }

        /// <summary>
        /// The product's models with their specifications, in their display order.
        /// </summary>
        public ModelInformationCollection GetModelInformationByProductId(int productId)
        {
            ModelInformationCollection models = new ModelInformationCollection();
            models.AddRange(DataAccess.Query(
                "SELECT model_id, product_id, model_name, catalog_number, display_order, enabled FROM model WHERE product_id = @productId ORDER BY display_order, model_id",
                new { productId },
                r => new ModelInformation
                {
                    Model = new Model
                    {
                        Id = r.Get<int>("model_id"),
                        ProductId = r.Get<int>("product_id"),
                        Name = r.Get<string>("model_name"),
                        CatalogNumber = r.Get<string>("catalog_number"),
                        DisplayOrder = r.Get<int>("display_order"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            foreach (ModelInformation model in models)
            {
                model.SpecificationsInformation.AddRange(this.GetSpecificationInformation(ContentType.Model, model.Model.Id));
            }

            return models;
        }

        /// <summary>
        /// The products related to the product (its SKUs), each with its link, in their sort order.
        /// </summary>
        public ProductToProductInformationCollection GetProductToProductInformationByProductId(int productId)
        {
            ProductToProductInformationCollection products = new ProductToProductInformationCollection();
            products.AddRange(DataAccess.Query(
                ProductColumns.Replace(" FROM product p", ", pp.product_to_product_id, pp.parent_product_id, pp.sort_order, pp.enabled AS link_enabled FROM product p") +
                " JOIN product_to_product pp ON pp.product_id = p.product_id WHERE pp.parent_product_id = @productId ORDER BY pp.sort_order, p.product_name",
                new { productId },
                r => new ProductToProductInformation
                {
                    Product = ReadFullProduct(r),
                    ProductToProduct = new ProductToProduct
                    {
                        Id = r.Get<int>("product_to_product_id"),
                        ParentProductId = r.Get<int>("parent_product_id"),
                        ProductId = r.Get<int>("product_id"),
                        SortOrder = r.Get<int>("sort_order"),
                        Enabled = r.Get<bool>("link_enabled")
                    }
                }));
            return products;
        }

        /// <summary>
        /// The links of the product to the parent products that it is related to (as an SKU).
        /// </summary>
        public ProductToProductCollection GetParentProductAssociations(int productId)
        {
            ProductToProductCollection links = new ProductToProductCollection();
            links.AddRange(DataAccess.Query(
                "SELECT product_to_product_id, parent_product_id, product_id, sort_order, enabled FROM product_to_product WHERE product_id = @productId " +
                "ORDER BY parent_product_id",
                new { productId },
                r => new ProductToProduct
                {
                    Id = r.Get<int>("product_to_product_id"),
                    ParentProductId = r.Get<int>("parent_product_id"),
                    ProductId = r.Get<int>("product_id"),
                    SortOrder = r.Get<int>("sort_order"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return links;
        }

        /// <summary>
        /// The product's URLs, each with its link and locations.
        /// </summary>
        public ProductUrlInformationCollection GetProductUrlInformationList(int productId)
        {
            ProductUrlInformationCollection urls = new ProductUrlInformationCollection();
            urls.AddRange(DataAccess.Query(
                "SELECT pu.product_url_id, pu.product_id, pu.url_id, pu.enabled, u.url_name, u.url_text, u.url_type_id, u.new_window FROM product_url pu " +
                "JOIN url u ON u.url_id = pu.url_id WHERE pu.product_id = @productId ORDER BY pu.product_url_id",
                new { productId },
                r => new ProductUrlInformation
                {
                    ProductUrl = new ProductUrl { Id = r.Get<int>("product_url_id"), ProductId = r.Get<int>("product_id"), UrlId = r.Get<int>("url_id"), Enabled = r.Get<bool>("enabled") },
                    Url = new Url
                    {
                        Id = r.Get<int>("url_id"),
                        UrlName = r.Get<string>("url_name"),
                        UrlText = r.Get<string>("url_text"),
                        UrlTypeId = (UrlType)r.Get<int>("url_type_id"),
                        NewWindow = r.Get<bool>("new_window")
                    }
                }));
            LocationService locationService = new LocationService();
            foreach (ProductUrlInformation url in urls)
            {
                url.ModifiedLocations.AddRange(locationService.GetContentLocations(ContentType.ProductUrl, url.ProductUrl.Id));
            }

            return urls;
        }

        public ProductSearchOptionCollection GetProductSearchOptionsByProductId(int productId)
        {
            ProductSearchOptionCollection options = new ProductSearchOptionCollection();
            options.AddRange(DataAccess.Query(
                "SELECT product_search_option_id, product_id, search_option_id, locked FROM product_search_option WHERE product_id = @productId ORDER BY product_search_option_id",
                new { productId },
                r => new ProductSearchOption
                {
                    Id = r.Get<int>("product_search_option_id"),
                    ProductId = r.Get<int>("product_id"),
                    SearchOptionId = r.Get<int>("search_option_id"),
                    Locked = r.Get<bool>("locked")
                }));
            return options;
        }

        public ProductDisplayStatusCollection GetProductDisplayStatusListByProductId(int productId)
        {
            ProductDisplayStatusCollection statuses = new ProductDisplayStatusCollection();
            statuses.AddRange(DataAccess.Query(
                "SELECT product_display_status_id, product_id, new_rank, search_rank, start_date, end_date, enabled FROM product_display_status " +
                "WHERE product_id = @productId ORDER BY start_date, product_display_status_id",
                new { productId },
                r => new ProductDisplayStatus
                {
                    Id = r.Get<int>("product_display_status_id"),
                    ProductId = r.Get<int>("product_id"),
                    NewRank = (Rank?)r.Get<int?>("new_rank"),
                    SearchRank = r.Get<double>("search_rank"),
                    StartDate = r.Get<DateTime?>("start_date"),
                    EndDate = r.Get<DateTime?>("end_date"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return statuses;
        }

        /// <summary>
        /// The manufacturer of the product, or null.
        /// </summary>
        public Vendor GetManufacturer(int productId)
        {
            return DataAccess.QuerySingle(
                "SELECT v.vendor_id, v.site_id, v.vendor_name, v.enabled, v.internal_name FROM vendor v JOIN product_vendor pv ON pv.vendor_id = v.vendor_id " +
                "WHERE pv.product_id = @productId AND pv.is_manufacturer",
                new { productId },
                ReadVendor);
        }

        /// <summary>
        /// The product's link to the vendor, or null.
        /// </summary>
        public ProductVendor GetProductVendor(int productId, int vendorId)
        {
            return DataAccess.QuerySingle(ProductVendorColumns + " WHERE pv.product_id = @productId AND pv.vendor_id = @vendorId", new { productId, vendorId }, ReadProductVendor);
        }

        /// <summary>
        /// The content's lead action locations.
        /// </summary>
        public ContentLeadActionLocationCollection GetLeadActionLocationCollectionByContentTypeContentId(ContentType contentType, int contentId)
        {
            ContentLeadActionLocationCollection locations = new ContentLeadActionLocationCollection();
            locations.AddRange(DataAccess.Query(
                "SELECT content_lead_action_location_id, content_type_id, content_id, action_id, flag1, flag2, flag3, flag4 FROM content_lead_action_location " +
                "WHERE content_type_id = @contentType AND content_id = @contentId ORDER BY content_lead_action_location_id",
                new { contentType = (int)contentType, contentId },
                r => new ContentLeadActionLocation
                {
                    Id = r.Get<int>("content_lead_action_location_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    ActionId = r.Get<int>("action_id"),
                    Flag1 = r.Get<long>("flag1"),
                    Flag2 = r.Get<long>("flag2"),
                    Flag3 = r.Get<long>("flag3"),
                    Flag4 = r.Get<long>("flag4")
                }));
            return locations;
        }

        /// <summary>
        /// Whether a product of the type may be in a category of the matrix type: a service only in service categories, and only a
        /// service there.
        /// </summary>
        public bool IsMatchingProductCategoryType(ProductType productType, MatrixType matrixType)
        {
            return (productType == ProductType.Service) == (matrixType == MatrixType.Service);
        }

        /// <summary>
        /// Saves the product with everything that its tabs changed, in one transaction: its columns (the manufacturer's id among them),
        /// fixed URL (of a product that was saved before), parameters, categories, vendors with their prices, specifications, models
        /// with theirs, related products, URLs, search options, display statuses, associations with their settings, metadata, locations,
        /// action settings, action URLs and lead action locations. Items not in the lists that the product had are deleted; new items
        /// get their ids.
        /// </summary>
        public void SaveProductTabInformation(ProductTabInformation information, FixedUrl fixedUrl)
        {
            Product product = information.Product;
            LocationService locationService = new LocationService();
            using (TransactionScope scope = new TransactionScope())
            {
                bool existing = product.Id > 0;
                this.SaveProduct(product);
                int productId = product.Id;
                ProductVendorInformation manufacturer = information.ProductVendorList.FirstOrDefault(v => v.ProductVendor.IsManufacturer);
                DataAccess.Execute(
                    "UPDATE product SET manufacturer_id = @manufacturerId WHERE product_id = @productId",
                    new { productId, manufacturerId = manufacturer == null ? (int?)null : manufacturer.ProductVendor.VendorId });

                if (existing && fixedUrl != null && !string.IsNullOrEmpty(fixedUrl.Url))
                {
                    fixedUrl.SiteId = product.SiteId;
                    fixedUrl.ContentType = ContentType.Product;
                    fixedUrl.ContentId = productId;
                    fixedUrl.Enabled = true;
                    new FixedUrlService().SaveFixedUrl(fixedUrl);
                }

                SaveProductParameters(productId, information.ProductParameterList);
                SaveProductCategories(productId, information.ProductCategoryInformationList);
                SaveProductVendors(productId, product.SiteId, information.ProductVendorList, locationService);
                SaveSpecifications(false, productId, information.CurrentSpecificationInformation);
                SaveModels(productId, information.ModelInformationList);
                SaveRelatedProducts(productId, information.ProductToProductList);
                SaveProductUrls(productId, product.SiteId, information.ProductUrlInformationList, locationService);
                SaveProductSearchOptions(productId, information.SearchOptions);
                SaveProductDisplayStatuses(productId, information.ProductDisplayStatusList);
                SaveProductAssociations(productId, information);

                if (information.Metadata != null)
                {
                    information.Metadata.SiteId = product.SiteId;
                    information.Metadata.ContentType = ContentType.Product;
                    information.Metadata.ContentId = productId;
                    information.Metadata.Enabled = true;
                    new ContentService().SaveContentMetadata(information.Metadata);
                    foreach (ContentMetadataPage page in information.ContentMetadataPageCollection)
                    {
                        page.ContentMetadataId = information.Metadata.Id;
                    }

                    new CategoryService().SaveCategoryPageContentMetadata(information.ContentMetadataPageCollection);
                }

                SetSite(information.ModifiedLocations, product.SiteId);
                locationService.SaveContentLocations(ContentType.Product, productId, information.ModifiedLocations, information.DeletedLocations);
                SaveActionContents(productId, information);
                SaveActionUrls(productId, product.SiteId, information.ContentActionUrlInformationList, locationService);
                SaveLeadActionLocations(productId, product.SiteId, information.LeadActionLocationInformation, locationService);
                scope.Complete();
            }
        }

        private static void SaveProductParameters(int productId, ProductParameterCollection parameters)
        {
            DataAccess.Execute(
                "DELETE FROM product_parameter WHERE product_id = @productId AND NOT (parameter_type_id = ANY (@types))",
                new { productId, types = parameters.Select(p => (int)p.ParameterType).ToArray() });
            foreach (ProductParameter parameter in parameters)
            {
                parameter.ProductId = productId;
                parameter.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_parameter (product_id, parameter_type_id, parameter_value) VALUES (@productId, @type, @value) " +
                    "ON CONFLICT (product_id, parameter_type_id) DO UPDATE SET parameter_value = EXCLUDED.parameter_value RETURNING product_parameter_id",
                    new { productId, type = (int)parameter.ParameterType, value = parameter.ParameterValue });
            }
        }

        private static void SaveProductCategories(int productId, ProductCategoryInformationCollection categories)
        {
            DataAccess.Execute(
                "DELETE FROM product_to_category WHERE product_id = @productId AND NOT (category_id = ANY (@categoryIds))",
                new { productId, categoryIds = categories.Select(c => c.ProductCategory.CategoryId).ToArray() });
            foreach (ProductCategoryInformation category in categories)
            {
                category.ProductCategory.ProductId = productId;
                category.ProductCategory.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_to_category (product_id, category_id, enabled) VALUES (@productId, @categoryId, @enabled) " +
                    "ON CONFLICT (product_id, category_id) DO UPDATE SET enabled = EXCLUDED.enabled RETURNING product_to_category_id",
                    new { productId, categoryId = category.ProductCategory.CategoryId, enabled = category.ProductCategory.Enabled });
            }
        }

        private static void SaveProductVendors(int productId, int siteId, ProductVendorInformationCollection vendors, LocationService locationService)
        {
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @priceType AND content_id IN (SELECT pvp.product_vendor_price_id FROM product_vendor_price pvp " +
                "JOIN product_vendor pv ON pv.product_vendor_id = pvp.product_vendor_id WHERE pv.product_id = @productId AND NOT (pv.vendor_id = ANY (@vendorIds)));" +
                "DELETE FROM product_vendor WHERE product_id = @productId AND NOT (vendor_id = ANY (@vendorIds))",
                new { productId, priceType = (int)ContentType.ProductVendorPrice, vendorIds = vendors.Select(v => v.ProductVendor.VendorId).ToArray() });
            foreach (ProductVendorInformation vendor in vendors)
            {
                ProductVendor link = vendor.ProductVendor;
                link.ProductId = productId;
                link.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_vendor (product_id, vendor_id, is_manufacturer, is_seller, show_get_quote, lead_enabled, enabled) " +
                    "VALUES (@ProductId, @VendorId, @IsManufacturer, @IsSeller, @ShowGetQuote, @LeadEnabled, @Enabled) ON CONFLICT (product_id, vendor_id) DO UPDATE SET " +
                    "is_manufacturer = EXCLUDED.is_manufacturer, is_seller = EXCLUDED.is_seller, show_get_quote = EXCLUDED.show_get_quote, " +
                    "lead_enabled = EXCLUDED.lead_enabled, enabled = EXCLUDED.enabled RETURNING product_vendor_id",
                    new { link.ProductId, link.VendorId, link.IsManufacturer, link.IsSeller, link.ShowGetQuote, link.LeadEnabled, link.Enabled });
                int[] keep = vendor.PriceInformations.Select(p => p.Price.Id).Where(id => id > 0).ToArray();
                DataAccess.Execute(
                    "DELETE FROM content_location WHERE content_type_id = @priceType AND content_id IN (SELECT product_vendor_price_id FROM product_vendor_price " +
                    "WHERE product_vendor_id = @id AND NOT (product_vendor_price_id = ANY (@keep)));" +
                    "DELETE FROM product_vendor_price WHERE product_vendor_id = @id AND NOT (product_vendor_price_id = ANY (@keep))",
                    new { id = link.Id, keep, priceType = (int)ContentType.ProductVendorPrice });
                foreach (ProductVendorPriceInformation price in vendor.PriceInformations)
                {
                    var args = new { price.Price.Id, productVendorId = link.Id, price.Price.Price, price.Price.CurrencyId, price.Price.Enabled };
                    if (price.Price.Id > 0)
                    {
                        DataAccess.Execute(
                            "UPDATE product_vendor_price SET product_vendor_id = @productVendorId, price = @Price, currency_id = @CurrencyId, enabled = @Enabled " +
                            "WHERE product_vendor_price_id = @Id",
                            args);
                    }
                    else
                    {
                        price.Price.Id = (int)DataAccess.ExecuteScalar(
                            "INSERT INTO product_vendor_price (product_vendor_id, price, currency_id, enabled) VALUES (@productVendorId, @Price, @CurrencyId, @Enabled) " +
                            "RETURNING product_vendor_price_id",
                            args);
                    }

                    price.Price.ProductVendorId = link.Id;
                    SetSite(price.UpdatedLocations, siteId);
                    locationService.SaveContentLocations(ContentType.ProductVendorPrice, price.Price.Id, price.UpdatedLocations, price.DeletedLocations);
                }
            }
        }

        /// <summary>
        /// Makes the product's (or the model's) specifications those of the list: one value of a specification type.
        /// </summary>
        private static void SaveSpecifications(bool model, int contentId, SpecificationInformationCollection specifications)
        {
            string table = model ? "model_specification" : "product_specification";
            string owner = model ? "model_id" : "product_id";
            DataAccess.Execute(
                "DELETE FROM " + table + " WHERE " + owner + " = @contentId AND NOT (specification_type_id = ANY (@types))",
                new { contentId, types = specifications.Select(s => s.Specification.SpecificationTypeId).ToArray() });
            foreach (SpecificationInformation information in specifications)
            {
                Specification specification = information.Specification;
                specification.ContentId = contentId;
                specification.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO " + table + " (" + owner + ", specification_type_id, specification_value, content_type_id, enabled, display_options, sort_order) " +
                    "VALUES (@contentId, @SpecificationTypeId, @SpecificationValue, @contentType, @Enabled, @DisplayOptions, @SortOrder) " +
                    "ON CONFLICT (" + owner + ", specification_type_id) DO UPDATE SET specification_value = EXCLUDED.specification_value, " +
                    "content_type_id = EXCLUDED.content_type_id, enabled = EXCLUDED.enabled, display_options = EXCLUDED.display_options, " +
                    "sort_order = EXCLUDED.sort_order RETURNING " + table + "_id",
                    new
                    {
                        contentId,
                        specification.SpecificationTypeId,
                        specification.SpecificationValue,
                        contentType = (int)specification.ContentType,
                        specification.Enabled,
                        specification.DisplayOptions,
                        specification.SortOrder
                    });
            }
        }

        private static void SaveModels(int productId, ModelInformationCollection models)
        {
            DataAccess.Execute(
                "DELETE FROM model WHERE product_id = @productId AND NOT (model_id = ANY (@keep))",
                new { productId, keep = models.Select(m => m.Model.Id).Where(id => id > 0).ToArray() });
            foreach (ModelInformation information in models)
            {
                Model model = information.Model;
                model.ProductId = productId;
                var args = new { model.Id, productId, model.Name, model.CatalogNumber, model.DisplayOrder, model.Enabled };
                if (model.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE model SET model_name = @Name, catalog_number = @CatalogNumber, display_order = @DisplayOrder, enabled = @Enabled WHERE model_id = @Id",
                        args);
                }
                else
                {
                    model.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO model (product_id, model_name, catalog_number, display_order, enabled) VALUES (@productId, @Name, @CatalogNumber, @DisplayOrder, " +
                        "@Enabled) RETURNING model_id",
                        args);
                }

                SaveSpecifications(true, model.Id, information.SpecificationsInformation);
            }
        }

        private static void SaveRelatedProducts(int productId, ProductToProductInformationCollection products)
        {
            DataAccess.Execute(
                "DELETE FROM product_to_product WHERE parent_product_id = @productId AND NOT (product_id = ANY (@productIds))",
                new { productId, productIds = products.Select(p => p.ProductToProduct.ProductId).ToArray() });
            foreach (ProductToProductInformation information in products)
            {
                ProductToProduct link = information.ProductToProduct;
                link.ParentProductId = productId;
                link.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_to_product (parent_product_id, product_id, sort_order, enabled) VALUES (@ParentProductId, @ProductId, @SortOrder, @Enabled) " +
                    "ON CONFLICT (parent_product_id, product_id) DO UPDATE SET sort_order = EXCLUDED.sort_order, enabled = EXCLUDED.enabled RETURNING product_to_product_id",
                    new { link.ParentProductId, link.ProductId, link.SortOrder, link.Enabled });
            }
        }

        private static void SaveProductUrls(int productId, int siteId, ProductUrlInformationCollection urls, LocationService locationService)
        {
            int[] keep = urls.Where(u => u.ProductUrl != null).Select(u => u.ProductUrl.Id).Where(id => id > 0).ToArray();
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @urlType AND content_id IN (SELECT product_url_id FROM product_url WHERE product_id = @productId " +
                "AND NOT (product_url_id = ANY (@keep)));" +
                "WITH deleted AS (DELETE FROM product_url WHERE product_id = @productId AND NOT (product_url_id = ANY (@keep)) RETURNING url_id) " +
                "DELETE FROM url WHERE url_id IN (SELECT url_id FROM deleted)",
                new { productId, keep, urlType = (int)ContentType.ProductUrl });
            UrlService urlService = new UrlService();
            foreach (ProductUrlInformation information in urls)
            {
                urlService.SaveUrl(information.Url);
                ProductUrl link = information.ProductUrl ?? new ProductUrl { Enabled = true };
                information.ProductUrl = link;
                link.ProductId = productId;
                link.UrlId = information.Url.Id;
                var args = new { link.Id, productId, link.UrlId, link.Enabled };
                if (link.Id > 0)
                {
                    DataAccess.Execute("UPDATE product_url SET url_id = @UrlId, enabled = @Enabled WHERE product_url_id = @Id", args);
                }
                else
                {
                    link.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO product_url (product_id, url_id, enabled) VALUES (@productId, @UrlId, @Enabled) RETURNING product_url_id", args);
                }

                SetSite(information.ModifiedLocations, siteId);
                locationService.SaveContentLocations(ContentType.ProductUrl, link.Id, information.ModifiedLocations, information.DeletedLocations);
            }
        }

        private static void SaveProductSearchOptions(int productId, ProductSearchOptionCollection options)
        {
            DataAccess.Execute(
                "DELETE FROM product_search_option WHERE product_id = @productId AND NOT (search_option_id = ANY (@optionIds))",
                new { productId, optionIds = options.Select(o => o.SearchOptionId).ToArray() });
            foreach (ProductSearchOption option in options)
            {
                option.ProductId = productId;
                option.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_search_option (product_id, search_option_id, locked) VALUES (@productId, @SearchOptionId, @Locked) " +
                    "ON CONFLICT (product_id, search_option_id) DO UPDATE SET locked = EXCLUDED.locked RETURNING product_search_option_id",
                    new { productId, option.SearchOptionId, option.Locked });
            }
        }

        private static void SaveProductDisplayStatuses(int productId, ProductDisplayStatusCollection statuses)
        {
            DataAccess.Execute(
                "DELETE FROM product_display_status WHERE product_id = @productId AND NOT (product_display_status_id = ANY (@keep))",
                new { productId, keep = statuses.Select(s => s.Id).Where(id => id > 0).ToArray() });
            foreach (ProductDisplayStatus status in statuses)
            {
                status.ProductId = productId;
                var args = new { status.Id, productId, newRank = (int?)status.NewRank, status.SearchRank, status.StartDate, status.EndDate, status.Enabled };
                if (status.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE product_display_status SET new_rank = @newRank, search_rank = @SearchRank, start_date = @StartDate, end_date = @EndDate, " +
                        "enabled = @Enabled WHERE product_display_status_id = @Id",
                        args);
                }
                else
                {
                    status.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO product_display_status (product_id, new_rank, search_rank, start_date, end_date, enabled) " +
                        "VALUES (@productId, @newRank, @SearchRank, @StartDate, @EndDate, @Enabled) RETURNING product_display_status_id",
                        args);
                }
            }
        }

        /// <summary>
        /// Saves the product's associations of the kinds that its tab loads (articles of the product, the product's page contents and
        /// coupons: those not in the list go) and those it adds, with the settings that the tab keeps by each association's id.
        /// </summary>
        private static void SaveProductAssociations(int productId, ProductTabInformation information)
        {
            DataAccess.Execute(
                "DELETE FROM content_to_content_setting WHERE content_to_content_id IN (SELECT content_to_content_id FROM content_to_content WHERE " +
                "((content_type_id = @article AND associated_content_type_id = @product AND associated_content_id = @productId) OR (content_type_id = @product " +
                "AND content_id = @productId AND associated_content_type_id = ANY (@productTypes))) AND NOT (content_to_content_id = ANY (@keep)));" +
                "DELETE FROM content_to_content WHERE ((content_type_id = @article AND associated_content_type_id = @product AND associated_content_id = @productId) " +
                "OR (content_type_id = @product AND content_id = @productId AND associated_content_type_id = ANY (@productTypes))) " +
                "AND NOT (content_to_content_id = ANY (@keep))",
                new
                {
                    productId,
                    article = (int)ContentType.Article,
                    product = (int)ContentType.Product,
                    productTypes = new[] { (int)ContentType.PageToContent, (int)ContentType.Coupon },
                    keep = information.ContentToContentList.Select(c => c.Id).Where(id => id > 0).ToArray()
                });
            ContentService contentService = new ContentService();
            foreach (ContentToContent association in information.ContentToContentList)
            {
                int settingsKey = association.Id;
                if (association.ContentType == ContentType.Product && association.ContentId == 0)
                {
                    association.ContentId = productId;
                }

                if (association.AssociatedContentType == ContentType.Product && association.AssociatedContentId == 0)
                {
                    association.AssociatedContentId = productId;
                }

                if (association.Id < 0)
                {
                    association.Id = 0;
                }

                contentService.SaveContentToContent(association);
                ContentToContentSettingCollection settings;
                if (information.ContentToContentSettings.TryGetValue(settingsKey, out settings))
                {
                    foreach (ContentToContentSetting setting in settings)
                    {
                        setting.ContentToContentId = association.Id;
                        contentService.SaveContentToContentSetting(setting);
                    }

                    if (settingsKey != association.Id)
                    {
                        information.ContentToContentSettings.Remove(settingsKey);
                        information.ContentToContentSettings[association.Id] = settings;
                    }
                }
            }
        }

        private static void SaveActionContents(int productId, ProductTabInformation information)
        {
            List<ActionContent> actionContents = information.DeleteActionContent ? new List<ActionContent>() :
                information.ProductActionContentInformationCollection.Where(a => a.ActionContent != null).Select(a => a.ActionContent).ToList();
            DataAccess.Execute(
                "DELETE FROM action_content WHERE content_type_id = @product AND content_id = @productId AND NOT (action_id = ANY (@actionIds))",
                new { productId, product = (int)ContentType.Product, actionIds = actionContents.Select(a => a.ActionId).ToArray() });
            foreach (ActionContent actionContent in actionContents)
            {
                actionContent.ContentType = ContentType.Product;
                actionContent.ContentId = productId;
                var args = new { actionContent.ActionId, contentType = (int)ContentType.Product, productId, actionContent.Enabled, actionContent.DefaultAction, actionContent.SortOrder };
                if (DataAccess.Execute(
                    "UPDATE action_content SET enabled = @Enabled, default_action = @DefaultAction, sort_order = @SortOrder WHERE action_id = @ActionId " +
                    "AND content_type_id = @contentType AND content_id = @productId",
                    args) == 0)
                {
                    actionContent.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO action_content (action_id, content_type_id, content_id, enabled, default_action, sort_order) " +
                        "VALUES (@ActionId, @contentType, @productId, @Enabled, @DefaultAction, @SortOrder) RETURNING action_content_id",
                        args);
                }
            }

            information.DeleteActionContent = false;
        }

        private static void SaveActionUrls(int productId, int siteId, ContentActionUrlInformationCollection actions, LocationService locationService)
        {
            int[] keep = actions.SelectMany(a => a.ActionUrlInformationList).Select(u => u.ActionUrl.Id).Where(id => id > 0).ToArray();
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @urlType AND content_id IN (SELECT action_url_id FROM action_url WHERE content_type_id = @product " +
                "AND content_id = @productId AND NOT (action_url_id = ANY (@keep)));" +
                "DELETE FROM action_url WHERE content_type_id = @product AND content_id = @productId AND NOT (action_url_id = ANY (@keep))",
                new { productId, keep, product = (int)ContentType.Product, urlType = (int)ContentType.ActionUrl });
            LeadService leadService = new LeadService();
            foreach (ContentActionUrlInformation action in actions)
            {
                foreach (ActionUrlInformation information in action.ActionUrlInformationList)
                {
                    information.ActionUrl.ActionId = action.Action.Id;
                    information.ActionUrl.ContentTypeId = (int)ContentType.Product;
                    information.ActionUrl.ContentId = productId;
                    information.ActionUrl.Enabled = true;
                    leadService.SaveActionUrl(information.ActionUrl);
                    SetSite(information.UpdatedLocations, siteId);
                    locationService.SaveContentLocations(ContentType.ActionUrl, information.ActionUrl.Id, information.UpdatedLocations, information.DeletedLocations);
                }
            }
        }

        private static void SaveLeadActionLocations(int productId, int siteId, ContentLeadActionLocationInformationCollection locations, LocationService locationService)
        {
            int[] keep = locations.Select(l => l.ContentLeadActionLocation.Id).Where(id => id > 0).ToArray();
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @locationType AND content_id IN (SELECT content_lead_action_location_id FROM " +
                "content_lead_action_location WHERE content_type_id = ANY (@types) AND content_id = @productId AND NOT (content_lead_action_location_id = ANY (@keep)));" +
                "DELETE FROM content_lead_action_location WHERE content_type_id = ANY (@types) AND content_id = @productId AND NOT (content_lead_action_location_id = ANY (@keep))",
                new
                {
                    productId,
                    keep,
                    types = new[] { (int)ContentType.Product, (int)ContentType.ContentProductDetails },
                    locationType = (int)ContentType.ContentLeadActionLocation
                });
            foreach (ContentLeadActionLocationInformation information in locations)
            {
                ContentLeadActionLocation location = information.ContentLeadActionLocation;
                location.ContentId = productId;
                var args = new { location.Id, contentType = (int)location.ContentType, productId, location.ActionId, location.Flag1, location.Flag2, location.Flag3, location.Flag4 };
                if (location.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE content_lead_action_location SET content_type_id = @contentType, content_id = @productId, action_id = @ActionId, flag1 = @Flag1, " +
                        "flag2 = @Flag2, flag3 = @Flag3, flag4 = @Flag4 WHERE content_lead_action_location_id = @Id",
                        args);
                }
                else
                {
                    location.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO content_lead_action_location (content_type_id, content_id, action_id, flag1, flag2, flag3, flag4) " +
                        "VALUES (@contentType, @productId, @ActionId, @Flag1, @Flag2, @Flag3, @Flag4) RETURNING content_lead_action_location_id",
                        args);
                }

                foreach (ContentLocation contentLocation in information.ContentLocations.Where(l => l.Id < 0))
                {
                    contentLocation.Id = 0;
                }

                SetSite(information.ContentLocations, siteId);
                locationService.SaveContentLocations(ContentType.ContentLeadActionLocation, location.Id, information.ContentLocations, null);
            }
        }

        /// <summary>
        /// Gives the locations that have no site the site.
        /// </summary>
        private static void SetSite(ContentLocationCollection locations, int siteId)
        {
            foreach (ContentLocation location in locations.Where(l => l.SiteId == 0))
            {
                location.SiteId = siteId;
            }
        }

        private static int[] Ids(string ids)
        {
            return StringHelper.GetIntegerListFromCommaSeparatedList(ids).ToArray();
        }

        private static Product ReadFullProduct(IDataRecord record)
        {
            Product product = ReadProduct(record);
            product.CatalogNumber = record.Get<string>("catalog_number");
            product.Rank = record.Get<int>("rank");
            product.DefaultRank = record.Get<int>("default_rank");
            product.SearchRank = record.Get<double>("search_rank");
            product.DefaultSearchRank = record.Get<double>("default_search_rank");
            product.BusinessValue = record.Get<int>("business_value");
            product.Hidden = record.Get<bool>("hidden");
            product.ProductType = (ProductType)record.Get<int>("product_type_id");
            product.Status = (Status)record.Get<int>("status_id");
            product.ShowInMatrix = record.Get<bool>("show_in_matrix");
            product.ShowDetailPage = record.Get<bool>("show_detail_page");
            product.IgnoreInRapid = record.Get<bool>("ignore_in_rapid");
            product.HasImage = record.Get<bool>("has_image");
            return product;
        }

        private static ProductVendor ReadProductVendor(IDataRecord record)
        {
            return new ProductVendor
            {
                Id = record.Get<int>("product_vendor_id"),
                ProductId = record.Get<int>("product_id"),
                VendorId = record.Get<int>("vendor_id"),
                IsManufacturer = record.Get<bool>("is_manufacturer"),
                IsSeller = record.Get<bool>("is_seller"),
                ShowGetQuote = record.Get<bool>("show_get_quote"),
                LeadEnabled = record.Get<bool>("lead_enabled"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static Vendor ReadVendor(IDataRecord record)
        {
            return new Vendor
            {
                Id = record.Get<int>("vendor_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("vendor_name"),
                Enabled = record.Get<bool>("enabled"),
                InternalName = record.Get<string>("internal_name")
            };
        }

        private static SpecificationInformation ReadSpecificationInformation(IDataRecord record)
        {
            return new SpecificationInformation
            {
                SpecificationType = ReadSpecificationType(record),
                Specification = new Specification
                {
                    Id = record.Get<int>("specification_id"),
                    ContentId = record.Get<int>("content_id"),
                    SpecificationTypeId = record.Get<int>("specification_type_id"),
                    SpecificationValue = record.Get<string>("specification_value"),
                    ContentType = (ContentType)record.Get<int>("content_type_id"),
                    Enabled = record.Get<bool>("specification_enabled"),
                    DisplayOptions = record.Get<int>("display_options"),
                    SortOrder = record.Get<int>("sort_order")
                }
            };
        }

        #endregion

        #region Specifications (J19)

        /// <summary>
        /// The site's specification types but those of the ids (separated by commas), by name.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypesNotHavingIds(string specificationTypeIds, int siteId)
        {
            return SpecificationTypes(
                SpecificationTypeColumns + " WHERE site_id = @siteId AND NOT (specification_type_id = ANY (@ids)) ORDER BY spec_type",
                new { siteId, ids = Ids(specificationTypeIds) });
        }

        /// <summary>
        /// The display options (SpecificationDisplayOption flags) of the places a specification shows in.
        /// </summary>
        public int GetSpecificationDisplayOptions(bool showInVerticalMatrix, bool showInProductComparePage, bool showInProductDetail, bool showInHorizontalMatrix)
        {
            SpecificationDisplayOption options = SpecificationDisplayOption.None;
            options |= showInVerticalMatrix ? SpecificationDisplayOption.ShowInVerticalMatrix : SpecificationDisplayOption.None;
            options |= showInProductComparePage ? SpecificationDisplayOption.ShowInProductComparePage : SpecificationDisplayOption.None;
            options |= showInProductDetail ? SpecificationDisplayOption.ShowInProductDetail : SpecificationDisplayOption.None;
            options |= showInHorizontalMatrix ? SpecificationDisplayOption.ShowInHorizontalMatrix : SpecificationDisplayOption.None;
            return (int)options;
        }

        /// <summary>
        /// Deletes the specification of a product or of a model (one sequence of ids).
        /// </summary>
        public void DeleteSpecification(int specificationId)
        {
            DataAccess.Execute(
                "DELETE FROM product_specification WHERE product_specification_id = @specificationId; DELETE FROM model_specification WHERE model_specification_id = @specificationId",
                new { specificationId });
        }

        #endregion
        /// <summary>
        /// The site's vendors whose names hold the search text, from startIndex to endIndex (1-based), sorted by the column given
        /// (vendor_name, vendor_id; none: by name) and order (asc, desc), with the count of all in TotalCount.
        /// </summary>
        public VendorCollection GetVendors(int siteId, string sortExpression, string sortOrder, int startIndex, int endIndex, string searchText)
        {
            var args = new { siteId, search = "%" + (searchText ?? string.Empty) + "%", offset = Math.Max(startIndex - 1, 0), count = Math.Max(endIndex - startIndex + 1, 0) };
            const string Where = " WHERE site_id = @siteId AND vendor_name ILIKE @search";
            string orderBy = (sortExpression == "vendor_id" ? "vendor_id" : "vendor_name") + (sortOrder == "desc" ? " DESC" : " ASC");

            VendorCollection vendors = new VendorCollection();
            vendors.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM vendor" + Where, args));
            vendors.AddRange(DataAccess.Query(
                "SELECT vendor_id, site_id, vendor_name, internal_name, enabled FROM vendor" + Where + " ORDER BY " + orderBy + ", vendor_id OFFSET @offset LIMIT @count",
                args,
                r => new Vendor
                {
                    Id = r.Get<int>("vendor_id"),
                    SiteId = r.Get<int>("site_id"),
                    Name = r.Get<string>("vendor_name"),
                    InternalName = r.Get<string>("internal_name"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return vendors;
        }

        #region Product tabs and compression (J19)

        private const string CompressionGroupToProductColumns = "SELECT product_compression_group_to_product_id, product_compression_group_id, product_id, enabled " +
            "FROM product_compression_group_to_product";

        /// <summary>
        /// The vendor's enabled settings template (the first in its order) that is set for any of the categories (ids separated by
        /// commas), or null.
        /// </summary>
        public VendorSettingsTemplate GetVendorSettingsTemplate(string categoryIds, int vendorId)
        {
            return DataAccess.QuerySingle(
                "SELECT t.vendor_settings_template_id, t.vendor_id, t.site_id, t.template_name, t.sort_order, t.enabled FROM vendor_settings_template t " +
                "WHERE t.vendor_id = @vendorId AND t.enabled AND EXISTS (SELECT 1 FROM vendor_settings_template_category c " +
                "WHERE c.vendor_settings_template_id = t.vendor_settings_template_id AND c.category_id = ANY (@categoryIds)) ORDER BY t.sort_order, t.vendor_settings_template_id LIMIT 1",
                new { vendorId, categoryIds = Ids(categoryIds) },
                r => new VendorSettingsTemplate
                {
                    Id = r.Get<int>("vendor_settings_template_id"),
                    VendorId = r.Get<int>("vendor_id"),
                    SiteId = r.Get<int>("site_id"),
                    Name = r.Get<string>("template_name"),
                    SortOrder = r.Get<int>("sort_order"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// The price groups of the vendor's settings template for the categories (ids separated by commas); none without a template.
        /// </summary>
        public VendorSettingsTemplateCurrencyCollection GetVendorSettingsTemplateCurrency(string categoryIds, int vendorId)
        {
            VendorSettingsTemplate template = this.GetVendorSettingsTemplate(categoryIds, vendorId);
            VendorSettingsTemplateCurrencyCollection currencies = new VendorSettingsTemplateCurrencyCollection();
            if (template != null)
            {
                currencies.AddRange(DataAccess.Query(
                    "SELECT vendor_settings_template_currency_id, vendor_settings_template_id, currency_id, currency_location_name FROM vendor_settings_template_currency " +
                    "WHERE vendor_settings_template_id = @id ORDER BY currency_location_name",
                    new { id = template.Id },
                    r => new VendorSettingsTemplateCurrency
                    {
                        Id = r.Get<int>("vendor_settings_template_currency_id"),
                        VendorSettingsTemplateId = r.Get<int>("vendor_settings_template_id"),
                        CurrencyId = r.Get<int>("currency_id"),
                        Name = r.Get<string>("currency_location_name")
                    }));
            }

            return currencies;
        }

        /// <summary>
        /// The lead action locations of the vendor settings template, each with its content locations.
        /// </summary>
        public ContentLeadActionLocationInformationCollection GetVendorSettingTemplateActionLocationInformationCollection(int vendorSettingsTemplateId)
        {
            ContentLeadActionLocationInformationCollection locations = new ContentLeadActionLocationInformationCollection();
            LocationService locationService = new LocationService();
            foreach (ContentLeadActionLocation location in this.GetLeadActionLocationCollectionByContentTypeContentId(ContentType.VendorSettingsTemplate, vendorSettingsTemplateId))
            {
                ContentLeadActionLocationInformation information = new ContentLeadActionLocationInformation { ContentLeadActionLocation = location };
                information.ContentLocations.AddRange(locationService.GetContentLocations(ContentType.ContentLeadActionLocation, location.Id));
                foreach (ContentLocation contentLocation in information.ContentLocations)
                {
                    contentLocation.Id = 0;
                }

                locations.Add(information);
            }

            return locations;
        }

        /// <summary>
        /// Whether the product's actions are all disabled: its ProductActionDisabled parameter is set to hide them.
        /// </summary>
        public bool IsAllActionsDisableProduct(int productId)
        {
            return (bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM product_parameter WHERE product_id = @productId AND parameter_type_id = @type AND parameter_value = @hide)",
                new { productId, type = (int)ParameterType.ProductActionDisabled, hide = ((int)DisplayStatus.Hide).ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// Marks the products (ids separated by commas) as changed (or not) for the search index and the public sites.
        /// </summary>
        public void UpdateProductContentModifiedStatus(string productIds, bool contentModified)
        {
            DataAccess.Execute("UPDATE product SET content_modified = @contentModified WHERE product_id = ANY (@productIds)", new { productIds = Ids(productIds), contentModified });
        }

        /// <summary>
        /// A new action URL of the clickthrough action for the product's tabs, with an id below those of the action's URLs there.
        /// </summary>
        public ActionUrl GetActionUrlForTabInfoModel(ContentActionUrlInformation contentActionUrlInformation, ContentType contentType)
        {
            int id = Math.Min(0, contentActionUrlInformation.ActionUrlInformationList.Select(a => a.ActionUrl.Id).DefaultIfEmpty(0).Min()) - 1;
            return new ActionUrl { Id = id, ActionId = contentActionUrlInformation.Action.Id, ContentTypeId = (int)contentType, Enabled = true };
        }

        /// <summary>
        /// A new URL for the product's URLs tab, with an id below those of the tab's URLs.
        /// </summary>
        public Url GetProductUrlForProductInfoModel(ProductUrlInformationCollection productUrlInformationList)
        {
            int id = Math.Min(0, productUrlInformationList.Where(u => u.Url != null).Select(u => u.Url.Id).DefaultIfEmpty(0).Min()) - 1;
            return new Url { Id = id };
        }

        /// <summary>
        /// The specification values that all the products (ids separated by commas; count of them) share, each once with its type, as
        /// new specifications (ids below 0).
        /// </summary>
        public SpecificationInformationCollection GetCommonSpecificationInformation(string productIds, int productCount)
        {
            SpecificationInformationCollection specifications = new SpecificationInformationCollection();
            specifications.AddRange(DataAccess.Query(
                "SELECT -row_number() OVER (ORDER BY st.spec_type, s.specification_value)::integer AS specification_id, 0 AS content_id, s.specification_value, " +
                "max(s.content_type_id) AS content_type_id, TRUE AS specification_enabled, 7 AS display_options, 0 AS sort_order, st.specification_type_id, st.site_id, " +
                "st.spec_type, st.validation_expression, st.enabled, st.search_enabled, st.is_visible, st.is_expanded_view, st.display_empty, " +
                "st.auto_truncate_elastic_search FROM product_specification s JOIN specification_type st ON st.specification_type_id = s.specification_type_id " +
                "WHERE s.product_id = ANY (@productIds) GROUP BY st.specification_type_id, s.specification_value HAVING count(DISTINCT s.product_id) = @productCount",
                new { productIds = Ids(productIds), productCount },
                ReadSpecificationInformation));
            return specifications;
        }

        /// <summary>
        /// The specification types that the products (ids separated by commas) have values of, but those of the ids given, by name.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypes(string productIds, string excludedSpecificationTypeIds)
        {
            return SpecificationTypes(
                SpecificationTypeColumns + " WHERE specification_type_id IN (SELECT specification_type_id FROM product_specification WHERE product_id = ANY (@productIds)) " +
                "AND NOT (specification_type_id = ANY (@excluded)) ORDER BY spec_type",
                new { productIds = Ids(productIds), excluded = Ids(excludedSpecificationTypeIds) });
        }

        /// <summary>
        /// The values that the products (ids separated by commas) have of the specification type, each once.
        /// </summary>
        public SpecificationCollection GetSpecifications(string productIds, int specificationTypeId)
        {
            SpecificationCollection specifications = new SpecificationCollection();
            specifications.AddRange(DataAccess.Query(
                "SELECT min(product_specification_id) AS id, specification_value FROM product_specification WHERE product_id = ANY (@productIds) " +
                "AND specification_type_id = @specificationTypeId GROUP BY specification_value ORDER BY specification_value",
                new { productIds = Ids(productIds), specificationTypeId },
                r => new Specification
                {
                    Id = r.Get<int>("id"),
                    SpecificationTypeId = specificationTypeId,
                    ContentType = ContentType.Product,
                    SpecificationValue = r.Get<string>("specification_value"),
                    Enabled = true
                }));
            return specifications;
        }

        /// <summary>
        /// Rows startIndex to endIndex (from 1) of the site's products that are in no category, of the id (0: any) and with names that
        /// hold the text (null: any), by id, with the count of all.
        /// </summary>
        public ProductCollection GetOrphanedProductsBySiteId(int siteId, int startIndex, int endIndex, int productId, string productName)
        {
            ProductCollection products = new ProductCollection { TotalCount = 0 };
            int totalCount;
            products.AddRange(DataAccess.QueryPage(
                ProductColumns.Replace(" FROM product p", ", count(*) OVER () AS total_count FROM product p") + " WHERE p.site_id = @siteId " +
                "AND NOT EXISTS (SELECT 1 FROM product_to_category pc WHERE pc.product_id = p.product_id) AND (@productId = 0 OR p.product_id = @productId) " +
                "AND (@productName::text IS NULL OR p.product_name ILIKE '%' || @productName || '%') ORDER BY p.product_id OFFSET @skip LIMIT @take",
                new { siteId, productId, productName, skip = Math.Max(startIndex - 1, 0), take = Math.Max(endIndex - startIndex + 1, 0) },
                ReadFullProduct,
                out totalCount));
            products.TotalCount = totalCount;
            return products;
        }

        public ProductCompressionGroupCollection GetProductCompressionGroupsBySiteId(int siteId)
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            groups.AddRange(DataAccess.Query(CompressionGroupColumns + " WHERE site_id = @siteId ORDER BY sort_order, group_name", new { siteId }, ReadCompressionGroup));
            return groups;
        }

        /// <summary>
        /// The compression groups that the product is in.
        /// </summary>
        public ProductCompressionGroupCollection GetProductCompressionGroups(int productId)
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            groups.AddRange(DataAccess.Query(
                CompressionGroupColumns + " WHERE product_compression_group_id IN (SELECT product_compression_group_id FROM product_compression_group_to_product " +
                "WHERE product_id = @productId) ORDER BY sort_order, group_name",
                new { productId },
                ReadCompressionGroup));
            return groups;
        }

        /// <summary>
        /// Whether the product is in a compression group.
        /// </summary>
        public bool IsAssociateToProductCompression(int productId)
        {
            return (bool)DataAccess.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM product_compression_group_to_product WHERE product_id = @productId)", new { productId });
        }

        /// <summary>
        /// Puts the product into its site's default compression group (when the site has one).
        /// </summary>
        public void AddDefaultCompressionGroupToProduct(int productId)
        {
            DataAccess.Execute(
                "INSERT INTO product_compression_group_to_product (product_compression_group_id, product_id) SELECT g.product_compression_group_id, p.product_id " +
                "FROM product p JOIN product_compression_group g ON g.site_id = p.site_id AND g.is_default WHERE p.product_id = @productId ON CONFLICT DO NOTHING",
                new { productId });
        }

        /// <summary>
        /// Adds (Id 0; Id is set to the new row's) or updates the product's place in a compression group; a product that the group
        /// has already fails with a ConstraintException.
        /// </summary>
        public void SaveProductCompressionGroupToProduct(ProductCompressionGroupToProduct groupToProduct)
        {
            var args = new { groupToProduct.Id, groupToProduct.ProductCompressionGroupId, groupToProduct.ProductId, groupToProduct.Enabled };
            if (groupToProduct.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE product_compression_group_to_product SET product_compression_group_id = @ProductCompressionGroupId, product_id = @ProductId, " +
                    "enabled = @Enabled WHERE product_compression_group_to_product_id = @Id",
                    args);
            }
            else
            {
                groupToProduct.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_compression_group_to_product (product_compression_group_id, product_id, enabled) VALUES (@ProductCompressionGroupId, " +
                    "@ProductId, @Enabled) RETURNING product_compression_group_to_product_id",
                    args);
            }
        }

        public ProductCompressionGroupToProduct GetProductCompressionGroupToProductById(int productCompressionGroupToProductId)
        {
            return DataAccess.QuerySingle(
                CompressionGroupToProductColumns + " WHERE product_compression_group_to_product_id = @productCompressionGroupToProductId",
                new { productCompressionGroupToProductId },
                ReadCompressionGroupToProduct);
        }

        public void DeleteCompressionGroupToProduct(int productCompressionGroupToProductId)
        {
            DataAccess.Execute(
                "DELETE FROM product_compression_group_to_product WHERE product_compression_group_to_product_id = @productCompressionGroupToProductId",
                new { productCompressionGroupToProductId });
        }

        /// <summary>
        /// One page (pageIndex from 1) of the products in the site's compression groups, of the group and of the product when given,
        /// by group and product, with the count of all.
        /// </summary>
        public ProductCompressionGroupToProductCollection GetGroupedProductsByProductCompressionGroupIdProductId(int? productCompressionGroupId, int? productId,
            int pageIndex, int pageSize, int siteId)
        {
            ProductCompressionGroupToProductCollection products = new ProductCompressionGroupToProductCollection { TotalCount = 0 };
            int totalCount;
            products.AddRange(DataAccess.QueryPage(
                "SELECT gp.product_compression_group_to_product_id, gp.product_compression_group_id, gp.product_id, gp.enabled, count(*) OVER () AS total_count " +
                "FROM product_compression_group_to_product gp JOIN product_compression_group g ON g.product_compression_group_id = gp.product_compression_group_id " +
                "WHERE g.site_id = @siteId AND (@groupId::integer IS NULL OR gp.product_compression_group_id = @groupId) " +
                "AND (@productId::integer IS NULL OR gp.product_id = @productId) ORDER BY g.sort_order, g.group_name, gp.product_id OFFSET @skip LIMIT @pageSize",
                new { siteId, groupId = productCompressionGroupId, productId, pageSize, skip = (Math.Max(pageIndex, 1) - 1) * pageSize },
                ReadCompressionGroupToProduct,
                out totalCount));
            products.TotalCount = totalCount;
            return products;
        }

        /// <summary>
        /// Relates the products to the parent product, in their order.
        /// </summary>
        public void SaveProductToProductList(int parentProductId, ProductCollection products)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                int sortOrder = 1;
                foreach (Product product in products)
                {
                    DataAccess.Execute(
                        "INSERT INTO product_to_product (parent_product_id, product_id, sort_order) VALUES (@parentProductId, @productId, @sortOrder) " +
                        "ON CONFLICT (parent_product_id, product_id) DO UPDATE SET sort_order = EXCLUDED.sort_order, enabled = TRUE",
                        new { parentProductId, productId = product.Id, sortOrder = sortOrder++ });
                }

                scope.Complete();
            }
        }

        public ProductMultimediaItemCollection GetMultimediaItems(int productId)
        {
            ProductMultimediaItemCollection items = new ProductMultimediaItemCollection();
            items.AddRange(DataAccess.Query(
                "SELECT product_multimedia_item_id, product_id, sort_order FROM product_multimedia_item WHERE product_id = @productId ORDER BY sort_order, product_multimedia_item_id",
                new { productId },
                ReadMultimediaItem));
            return items;
        }

        public ProductMultimediaItem GetProductMultimediaItem(int productMultimediaItemId)
        {
            return DataAccess.QuerySingle(
                "SELECT product_multimedia_item_id, product_id, sort_order FROM product_multimedia_item WHERE product_multimedia_item_id = @productMultimediaItemId",
                new { productMultimediaItemId },
                ReadMultimediaItem);
        }

        public ProductMultimediaItemSettingCollection GetProductMultimediaItemSettings(int productMultimediaItemId)
        {
            ProductMultimediaItemSettingCollection settings = new ProductMultimediaItemSettingCollection();
            settings.AddRange(DataAccess.Query(
                "SELECT product_multimedia_item_setting_id, product_multimedia_item_id, setting_name, setting_value FROM product_multimedia_item_setting " +
                "WHERE product_multimedia_item_id = @productMultimediaItemId ORDER BY product_multimedia_item_setting_id",
                new { productMultimediaItemId },
                r => new ProductMultimediaItemSetting
                {
                    Id = r.Get<int>("product_multimedia_item_setting_id"),
                    ProductMultimediaItemId = r.Get<int>("product_multimedia_item_id"),
                    SettingName = r.Get<string>("setting_name"),
                    SettingValue = r.Get<string>("setting_value")
                }));
            return settings;
        }

        /// <summary>
        /// The items, each with its settings, in their order.
        /// </summary>
        public MultimediaEntryCollection GetMultimediaEntries(ProductMultimediaItemCollection items)
        {
            MultimediaEntryCollection entries = new MultimediaEntryCollection();
            entries.AddRange(items.OrderBy(i => i.SortOrder).Select(i => new MultimediaEntry(i, this.GetProductMultimediaItemSettings(i.Id))));
            return entries;
        }

        /// <summary>
        /// Saves each entry's item (a new one gets its id) and settings.
        /// </summary>
        public void SaveMultimediaEntries(VerticalPlatform.Core.Collections.Collection<MultimediaEntry> entries)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (MultimediaEntry entry in entries)
                {
                    ProductMultimediaItem item = entry.MultimediaItem;
                    if (item.Id > 0)
                    {
                        DataAccess.Execute("UPDATE product_multimedia_item SET sort_order = @SortOrder WHERE product_multimedia_item_id = @Id", new { item.SortOrder, item.Id });
                    }
                    else
                    {
                        item.Id = (int)DataAccess.ExecuteScalar(
                            "INSERT INTO product_multimedia_item (product_id, sort_order) VALUES (@ProductId, @SortOrder) RETURNING product_multimedia_item_id",
                            new { item.ProductId, item.SortOrder });
                    }

                    foreach (ProductMultimediaItemSetting setting in entry.Settings)
                    {
                        setting.ProductMultimediaItemId = item.Id;
                        setting.Id = (int)DataAccess.ExecuteScalar(
                            "INSERT INTO product_multimedia_item_setting (product_multimedia_item_id, setting_name, setting_value) VALUES (@itemId, @name, @value) " +
                            "ON CONFLICT (product_multimedia_item_id, setting_name) DO UPDATE SET setting_value = EXCLUDED.setting_value RETURNING product_multimedia_item_setting_id",
                            new { itemId = item.Id, name = setting.SettingName, value = setting.SettingValue });
                    }
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Deletes the multimedia item with its settings.
        /// </summary>
        public void DeleteProductMultimediaItemData(int productMultimediaItemId)
        {
            DataAccess.Execute("DELETE FROM product_multimedia_item WHERE product_multimedia_item_id = @productMultimediaItemId", new { productMultimediaItemId });
        }

        private static ProductMultimediaItem ReadMultimediaItem(IDataRecord record)
        {
            return new ProductMultimediaItem
            {
                Id = record.Get<int>("product_multimedia_item_id"),
                ProductId = record.Get<int>("product_id"),
                SortOrder = record.Get<int>("sort_order")
            };
        }

        private static ProductCompressionGroupToProduct ReadCompressionGroupToProduct(IDataRecord record)
        {
            return new ProductCompressionGroupToProduct
            {
                Id = record.Get<int>("product_compression_group_to_product_id"),
                ProductCompressionGroupId = record.Get<int>("product_compression_group_id"),
                ProductId = record.Get<int>("product_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion
    }
}
