using System;
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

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

        #region Vendors' products (J30)

        /// <summary>
        /// The vendor's products by name.
        /// </summary>
        public ProductCollection GetProductsByVendorId(int vendorId)
        {
            ProductCollection products = new ProductCollection();
            products.AddRange(DataAccess.Query(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id WHERE pv.vendor_id = @vendorId ORDER BY p.product_name",
                new { vendorId },
                ReadProduct));
            return products;
        }

        #endregion
    }
}
