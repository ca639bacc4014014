/*
 * Reads and writes, through DataAccess and PostgreSQL SQL, the rows behind a site's products,
 * vendors, specification types, compression groups, completeness scores, currencies and multimedia
 * items, and writes Excel workbooks of product lists with Syncfusion XlsIO. Each public method
 * builds a parameterized statement, runs it with DataAccess.Query, QuerySingle, QueryPage, Execute
 * or ExecuteScalar, and maps the rows with one of the private static Read methods. Because of
 * that, a column list and the reader paired with it must name the same columns. An object with Id
 * 0 is inserted and gets back the key that RETURNING gives. Methods that make the stored rows
 * "those of the list" first delete the rows the list lacks, then insert or update the rest. The
 * larger saves (a product's tabs, a vendor's information, moving a vendor) run inside a
 * TransactionScope and call the location, content, lead, contact and user services for the parts
 * those services own.
 */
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
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;
using System.Transactions;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Products and what the product lists of a site use: compression groups, completeness factors, specification types, vendors;
    /// currencies and the countries that use them.
    /// </summary>
    public class ProductService
    {
        /// <summary>
        /// The column list shared by every compression group read here. ReadCompressionGroup reads
        /// exactly these names, so a column added here needs a matching line there. The text ends
        /// at the table name so that callers can append their own WHERE, ORDER BY and LIMIT.
        /// </summary>
        private const string CompressionGroupColumns = "SELECT product_compression_group_id, site_id, group_name, group_title, show_in_matrix, show_product_count, " +
            "expand_products, is_default, enabled, sort_order, created, modified FROM product_compression_group";

        /// <summary>
        /// Read by ReadCompletenessFactor. Callers append a WHERE straight after this SELECT ...
        /// FROM text, so it must end at the table name.
        /// </summary>
        private const string CompletenessFactorColumns = "SELECT product_completeness_factor_id, content_type_id, content_id, factor_content_type_id, factor_content_id, " +
            "factor_content_name, completeness_score, incompleteness_score, enabled FROM product_completeness_factor";

        /// <summary>
        /// Shared by the specification type reads. GetSpecificationTypesBySiteIdPageIndexPageSize
        /// rewrites its " FROM " to slip in a total_count column, which works only while " FROM "
        /// appears exactly once here.
        /// </summary>
        private const string SpecificationTypeColumns = "SELECT specification_type_id, site_id, spec_type, enabled, validation_expression, search_enabled, is_visible, " +
            "is_expanded_view, display_empty, auto_truncate_elastic_search FROM specification_type";

        #region Products and vendors

        /// <summary>
        /// Reads every ProductColumns column through ReadFullProduct. QuerySingle gives null when
        /// no row matches (the ?? in GetCountryToCurrency builds on that), so an unknown id gives
        /// null.
        /// </summary>
        public Product GetProduct(int productId)
        {
            return DataAccess.QuerySingle(ProductColumns + " WHERE p.product_id = @productId", new { productId }, ReadFullProduct);
        }

        /// <summary>
        /// Joins the group-to-product link table, so only the products placed in the group come
        /// back, sorted by name. ReadProduct fills only id, site, name and enabled, so the other
        /// Product properties keep their defaults.
        /// </summary>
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
            // Reads the full vendor row (VendorColumns, aliased v) with ReadVendor. An unknown id
            // gives null, and GetVendorTabInformation checks for that.
            return DataAccess.QuerySingle(VendorColumns + " WHERE v.vendor_id = @vendorId", new { vendorId }, ReadVendor);
        }

        #endregion

        #region Compression groups

        /// <summary>
        /// One page (1-based pageIndex) of the site's groups by sort order, with the count of all in TotalCount.
        /// </summary>
        public ProductCompressionGroupCollection GetProductCompressionGroups(int siteId, int pageSize, int pageIndex)
        {
            // Takes two round trips: the page itself, then a separate count of the site's groups
            // for TotalCount. Example: pageIndex 3 and pageSize 20 give skip 40, so rows 41 to 60
            // come back. Groups of equal sort_order are ordered by group_name.
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            groups.AddRange(DataAccess.Query(
                CompressionGroupColumns + " WHERE site_id = @siteId ORDER BY sort_order, group_name OFFSET @skip LIMIT @pageSize",
                new { siteId, pageSize, skip = (pageIndex - 1) * pageSize },
                ReadCompressionGroup));
            // The count uses the same site filter as the page, so TotalCount counts all the site's
            // groups, not just the page. PostgreSQL returns count(*) as a bigint, so
            // Convert.ToInt32 is used here; a plain (int) cast could not unbox a boxed long.
            groups.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM product_compression_group WHERE site_id = @siteId", new { siteId }));
            return groups;
        }

        public ProductCompressionGroup GetProductCompressionGroupById(int productCompressionGroupId)
        {
            return DataAccess.QuerySingle(CompressionGroupColumns + " WHERE product_compression_group_id = @productCompressionGroupId", new { productCompressionGroupId }, ReadCompressionGroup);
        }

        /// <summary>
        /// Chooses the statement by Id: a positive Id updates the row, anything else inserts one.
        /// The UPDATE leaves site_id and created untouched and stamps modified with the current UTC
        /// time. The INSERT names neither created nor modified.
        /// </summary>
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
                // RETURNING hands back the new key, which is written into group.Id so the caller
                // holds the saved row's id. The cast unboxes ExecuteScalar's object, so the key
                // must come back as an int.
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

        /// <summary>
        /// Returns the site's specification types by name. Unlike GetSpecificationTypeBySiteId,
        /// this method leaves TotalCount unset.
        /// </summary>
        public SpecificationTypeCollection GetSpecifications(int siteId)
        {
            SpecificationTypeCollection specificationTypes = new SpecificationTypeCollection();
            specificationTypes.AddRange(DataAccess.Query(SpecificationTypeColumns + " WHERE site_id = @siteId ORDER BY spec_type", new { siteId }, ReadSpecificationType));
            return specificationTypes;
        }

        public SpecificationType GetSpecificationType(int specificationTypeId)
        {
            // Reads by key through ReadSpecificationType and gives null for an unknown id.
            // GetSpecificationBySpecificationId and the vendor branch of
            // GetSpecificationInformation both call this method.
            return DataAccess.QuerySingle(SpecificationTypeColumns + " WHERE specification_type_id = @specificationTypeId", new { specificationTypeId }, ReadSpecificationType);
        }

        public ContentSpecificationTypeCollection GetContentSpecificationTypesByContentIdContentType(ContentType contentType, int contentId)
        {
            // Returns the links between a content item and specification types, in key order.
            // contentType is stored as its int value, so the cast in the args and the cast back in
            // the reader must use the same ContentType numbering.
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
            // Always inserts, whatever Id holds beforehand. The key that RETURNING gives replaces
            // Id.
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
            // Returns all the factors of one content item, ordered by key and mapped by
            // ReadCompletenessFactor.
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
            // Matches all four identity columns, so the row found is the factor that ties this
            // content to that factor content. QuerySingle gives null when none does.
            return DataAccess.QuerySingle(
                CompletenessFactorColumns + " WHERE content_type_id = @contentTypeId AND content_id = @contentId AND factor_content_type_id = @factorContentTypeId AND factor_content_id = @factorContentId",
                new { contentTypeId = (int)contentType, contentId, factorContentTypeId = (int)factorContentType, factorContentId },
                ReadCompletenessFactor);
        }

        public void SaveProductCompletenessFactor(ProductCompletenessFactor factor)
        {
            // One args object feeds both branches. contentTypeId and factorContentTypeId carry the
            // enums as ints because the columns hold integer ids.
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
            // An update rewrites only the two scores and enabled, so the content and factor
            // content set at insert never change here. SaveProductCompletenessFactors, by
            // contrast, also rewrites the factor content.
            if (factor.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE product_completeness_factor SET completeness_score = @CompletenessScore, incompleteness_score = @IncompletenessScore, enabled = @Enabled " +
                    "WHERE product_completeness_factor_id = @Id",
                    args);
            }
            else
            {
                // An Id of 0 or below inserts all columns, and Id takes the returned key.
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

        /// <summary>
        /// Maps the four columns that every product query here selects. ReadFullProduct builds on
        /// it for queries that also select the rest of ProductColumns.
        /// </summary>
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
            // record.Get reads by column name, so each query paired with this reader must select
            // every name read here; CompressionGroupColumns does.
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
            // Also reused by ReadSpecificationInformation and GetSpecificationInformation(int[]).
            // Those queries join specification_type and select st.enabled under the bare name
            // enabled. Their other enabled columns get aliases, so this reader takes the type's
            // own flag.
            return new SpecificationType
            {
                Id = record.Get<int>("specification_type_id"),
                SiteId = record.Get<int>("site_id"),
                SpecType = record.Get<string>("spec_type"),
                Enabled = record.Get<bool>("enabled"),
                ValidationExpression = record.Get<string>("validation_expression"),
                SearchEnabled = record.Get<bool>("search_enabled"),
                IsVisible = record.Get<bool>("is_visible"),
                IsExpandedView = record.Get<bool>("is_expanded_view"),
                DisplayEmpty = record.Get<bool>("display_empty"),
                AutoTruncateElasticSearch = record.Get<bool>("auto_truncate_elastic_search")
            };
        }

        private static ProductCompletenessFactor ReadCompletenessFactor(IDataRecord record)
        {
            // Turns the stored integer ids back into ContentType values, for both the content and
            // the factor content.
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

        /// <summary>
        /// The columns ReadCurrency reads. GetCurrencyByCountryId repeats them with a c. prefix
        /// because it joins country_to_currency.
        /// </summary>
        private const string CurrencyColumns = "SELECT currency_id, description, local_symbol, international_symbol, enabled FROM currency";

        /// <summary>
        /// Read by ReadCountryToCurrency; callers append WHERE and ORDER BY.
        /// </summary>
        private const string CountryToCurrencyColumns = "SELECT country_to_currency_id, country_id, currency_id, is_primary FROM country_to_currency";

        #region Currencies

        public CurrencyCollection GetCurrencyCollection()
        {
            // Returns every currency, enabled or not, by description. The query takes no
            // parameters, hence the null args.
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
            // The join keeps only the currencies linked to the country. In PostgreSQL, ORDER BY
            // is_primary DESC puts true before false, so the primary link's currency comes first
            // and the rest follow by description.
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
            // One args object serves both branches. The INSERT ignores id and names only the four
            // data columns.
            var args = new { id = currency.Id, description = currency.Description, localSymbol = currency.LocalSymbol, internationalSymbol = currency.InternationalSymbol, enabled = currency.Enabled };
            // An Id above 0 updates the row in place. Otherwise the INSERT creates the row and
            // writes back the new key, which the link steps below then use.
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

            // Removes this currency's links whose ids are not in the list. In PostgreSQL, x <> ALL
            // of an empty array is true, so an empty list removes every link. New links carry Id
            // 0, which matches no row and so protects none. Example: stored links 4, 5 and 6 with
            // list ids 5 and 0 delete 4 and 6.
            DataAccess.Execute(
                "DELETE FROM country_to_currency WHERE currency_id = @currencyId AND country_to_currency_id <> ALL(@kept)",
                new { currencyId = currency.Id, kept = countryToCurrencies.ConvertAll(c => c.Id).ToArray() });
            // Points each remaining link at this currency, whose id a new currency has only now,
            // and then updates or inserts the link.
            foreach (CountryToCurrency countryToCurrency in countryToCurrencies)
            {
                countryToCurrency.CurrencyId = currency.Id;
                // An existing link keeps its row and takes the country and primary flag. The
                // UPDATE does not rewrite currency_id.
                if (countryToCurrency.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE country_to_currency SET country_id = @countryId, is_primary = @primary WHERE country_to_currency_id = @id",
                        new { id = countryToCurrency.Id, countryId = countryToCurrency.CountryId, primary = countryToCurrency.Primary });
                }
                else
                {
                    // A link with Id 0 is inserted through SaveCountryToCurrency, which sets its
                    // Id from RETURNING.
                    SaveCountryToCurrency(countryToCurrency);
                }
            }
        }

        /// <summary>
        /// Deletes the currency with its country links.
        /// </summary>
        public void DeleteCurrency(Currency currency)
        {
            // Both DELETEs run in one command text, links first, so the currency row goes only
            // after its country_to_currency rows are gone.
            DataAccess.Execute(
                "DELETE FROM country_to_currency WHERE currency_id = @currencyId; DELETE FROM currency WHERE currency_id = @currencyId",
                new { currencyId = currency.Id });
        }

        #endregion

        #region Countries' currencies

        public CountryToCurrencyCollection GetCountryToCurrency(int countryId)
        {
            CountryToCurrencyCollection links = new CountryToCurrencyCollection();
            // Returns a country's links in key order; GetCurrencyByCountryId returns the
            // currencies themselves.
            links.AddRange(DataAccess.Query(CountryToCurrencyColumns + " WHERE country_id = @countryId ORDER BY country_to_currency_id", new { countryId }, ReadCountryToCurrency));
            return links;
        }

        /// <summary>
        /// The country's link to the currency; one with Id 0 when there is none.
        /// </summary>
        public CountryToCurrency GetCountryToCurrency(int countryId, int currencyId)
        {
            // A missing link does not give null here. The ?? builds an unsaved link of Id 0 for
            // the pair with Primary false, and SaveCountryToCurrency would insert it.
            return DataAccess.QuerySingle(
                CountryToCurrencyColumns + " WHERE country_id = @countryId AND currency_id = @currencyId", new { countryId, currencyId }, ReadCountryToCurrency)
                ?? new CountryToCurrency { CountryId = countryId, CurrencyId = currencyId };
        }

        public CountryToCurrencyCollection GetCountryToCurrencyByCurrencyId(int currencyId)
        {
            CountryToCurrencyCollection links = new CountryToCurrencyCollection();
            // The reverse of GetCountryToCurrency: a currency's links across all countries, by
            // key.
            links.AddRange(DataAccess.Query(CountryToCurrencyColumns + " WHERE currency_id = @currencyId ORDER BY country_to_currency_id", new { currencyId }, ReadCountryToCurrency));
            return links;
        }

        public void SaveCountryToCurrency(CountryToCurrency countryToCurrency)
        {
            // Always inserts; the caller decides that the link is new. SaveCurrencyValue calls
            // this method only for Id 0.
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
            // The reader that every currency query here shares. GetDefaultCurrency and
            // GetCurrencyByCountryId select the same five names.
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
            // The name test is a prefix match. A null name becomes "" and the pattern "%", which
            // ILIKE matches against every name, ignoring case. Only id and name are read, so the
            // other Vendor properties keep their defaults.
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
            // Goes through product_to_category regardless of the link's or the product's enabled
            // flag. ReadProduct fills only the four basic columns.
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
            // The join doubles as the membership test: a product outside the category gives no
            // row, and so null.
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
            // QueryVendors maps the four columns this SELECT names. The join through
            // product_vendor ignores the link's enabled flag.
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
            // A null text makes @text || '%' NULL in PostgreSQL, and ILIKE NULL is never true, so
            // no vendor comes back. An empty text matches every vendor, up to count.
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
            // A prefix match, as in GetFilteredVendors. LIMIT @count caps the rows, and a count of
            // 0 returns none.
            products.AddRange(DataAccess.Query(
                "SELECT product_id, site_id, product_name, enabled FROM product WHERE site_id = @siteId AND product_name ILIKE @text || '%' ORDER BY product_name LIMIT @count",
                new { siteId, text, count },
                ReadProduct));
            return products;
        }

        private static VendorCollection QueryVendors(string sql, object args)
        {
            // The shared mapper for vendor queries that select vendor_id, site_id, vendor_name and
            // enabled. Unlike ReadVendor, it leaves InternalName and the other properties unset.
            VendorCollection vendors = new VendorCollection();
            vendors.AddRange(DataAccess.Query(
                sql,
                args,
                r => new Vendor { Id = r.Get<int>("vendor_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("vendor_name"), Enabled = r.Get<bool>("enabled") }));
            return vendors;
        }

        #region Vendors' products

        /// <summary>
        /// The vendor's products by name.
        /// </summary>
        public ProductCollection GetProductsByVendorId(int vendorId)
        {
            ProductCollection products = new ProductCollection();
            // Returns the products linked through product_vendor, in name order. Each Product
            // holds only ReadProduct's four columns.
            products.AddRange(DataAccess.Query(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id WHERE pv.vendor_id = @vendorId ORDER BY p.product_name",
                new { vendorId },
                ReadProduct));
            return products;
        }

        #endregion

        /// <summary>
        /// Each row carries count(*) OVER (), which PostgreSQL computes before OFFSET and LIMIT, so
        /// every row of a page holds the count of all matches. ReadCompleteness does not read that
        /// column.
        /// </summary>
        private const string CompletenessColumns = "SELECT product_completeness_id, site_id, content_type_id, content_property_id, content_property_name, " +
            "completeness_score, incompleteness_score, enabled, count(*) OVER () AS total_count FROM product_completeness";

        public ProductCompleteness GetProductCompletenessById(int productCompletenessId)
        {
            return DataAccess.QuerySingle(CompletenessColumns + " WHERE product_completeness_id = @productCompletenessId", new { productCompletenessId }, ReadCompleteness);
        }

        public ProductCompletenessCollection GetProductCompleteness(int siteId, int pageSize, int pageIndex)
        {
            // Uses no content type filter and no search filter, so every property of the site
            // comes back, one page at a time.
            return SearchProductCompleteness(siteId, null, null, pageSize, pageIndex);
        }

        public ProductCompletenessCollection GetProductCompleteness(int siteId, ContentType contentType, int pageSize, int pageIndex)
        {
            // Filters by one content type, with no search text.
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
            // Each filter is optional through the "@x IS NULL OR ..." pattern. The ::int and
            // ::text casts give PostgreSQL a type for a parameter that may arrive as null. btrim
            // strips brackets at both ends only: "[Color]" becomes "Color" and the pattern
            // "%Color%". Example: pageIndex 2 and pageSize 25 give offset 25, so rows 26 to 50
            // come back, ordered by content type and then by property name.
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
            // One ExecuteScalar serves both branches because the UPDATE also has RETURNING. Id 0
            // inserts and any other Id updates. The content type goes in as @type, its int value.
            // An update can move the property to another type, property or name, but never to
            // another site.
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
            // Reads every column of CompletenessColumns except total_count.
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
        public const string ProductUploadTemplateMandatoryFields = "Item Type,Product Id,Product Name,Catalog Number,Category Id,Vendor Id,Vendor Name," +
            "Parent Product Id,Parent Product Name,Compression Group,Enabled,Hidden,Has Image,Show in Matrix,Show Detail Page,Ignore in Rapid,Rank," +
            "Search Rank,Url,Start Date,End Date,New Product Rank,New Search Rank";

        /// <summary>
        /// The site's specification type of this name (any case), or null.
        /// </summary>
        public SpecificationType GetSpecificationType(int siteId, string specType)
        {
            // lower() on both sides makes the name match ignore case, and site_id keeps out the
            // types of other sites. Example: "color" finds a type stored as "Color".
            return DataAccess.QuerySingle(SpecificationTypeColumns + " WHERE site_id = @siteId AND lower(spec_type) = lower(@specType)", new { siteId, specType }, ReadSpecificationType);
        }

        public SpecificationTypeCollection GetSpecificationTypeBySiteId(int siteId)
        {
            // Returns the same rows as GetSpecifications(siteId), but through SpecificationTypes,
            // which sets TotalCount to the number of rows read.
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
            // Inserts ", count(*) OVER () AS total_count" before FROM in the shared column list,
            // so each row carries the match count. The search is a contains match that ignores
            // case: "volt" finds both "Voltage" and "Input Voltage". A null searchText keeps all
            // types.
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
            // One args object feeds both statements. Only the INSERT writes SiteId, so an existing
            // type never moves to another site.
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
            // Only Id 0 inserts; any other value, negative ones included, goes to the UPDATE. A
            // new type must therefore arrive with Id 0.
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
            // Returns one row per category link, so a type linked to two of the categories comes
            // back twice, once with each category's settings. cst.enabled is aliased
            // category_enabled so that ReadSpecificationType reads st.enabled as the type's own
            // flag. Rows are grouped by category, then ordered by the link's sort order and the
            // type name.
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
            // Delegates to CategoryService.GetNoOfProducts, creating a new CategoryService on each
            // call.
            return new CategoryService().GetNoOfProducts(categoryId, productStatus);
        }

        /// <summary>
        /// The count of the category's products: all of them, or the enabled (live) ones.
        /// </summary>
        public int GetProductCountByCategoryId(bool allProducts, int categoryId)
        {
            // Maps true to ProductStatus.All and false to ProductStatus.Enabled.
            return this.GetAllProductCountByCategoryId(categoryId, allProducts ? ProductStatus.All : ProductStatus.Enabled);
        }

        /// <summary>
        /// Whether the product can stay in a category of the matrix type: no other enabled category of the product is a matrix of
        /// the other kind (vertical or category matrix).
        /// </summary>
        public bool IsMatchingProductCategoryType(int productId, MatrixType matrixType)
        {
            // EXISTS looks for an enabled category link whose category is a vertical or category
            // matrix of a different type than matrixType, and the method returns the negation.
            // Example: asked about VerticalMatrix, a product with an enabled CategoryMatrix
            // category gives false, and one whose matrix categories are all vertical gives true.
            // For a matrixType that is neither kind, any enabled vertical or category matrix
            // category gives false.
            return !(bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM product_to_category pc JOIN category c ON c.category_id = pc.category_id WHERE pc.product_id = @productId " +
                "AND pc.enabled AND c.matrix_type_id = ANY (@matrixTypes) AND c.matrix_type_id <> @matrixType)",
                new { productId, matrixType = (int)matrixType, matrixTypes = new[] { (int)MatrixType.VerticalMatrix, (int)MatrixType.CategoryMatrix } });
        }

        #endregion

        #region Excel files

        /// <summary>
        /// Writes the product template of a category: a row for each of its products of the status, with the template's columns
        /// (ProductUploadTemplateMandatoryFields) and (unless simplified) the category's specification types (Spec:). Returns the file's path.
        /// </summary>
        public string CreateProductExcelForCategory(ExcelDownloadInformation downloadInformation)
        {
            // IsSimplified leaves the specification list empty, so the template has only the
            // mandatory columns. Otherwise the types come from the category's
            // category_specification_type links in the link's sort order. Each type becomes a
            // "Spec:" column after the mandatory ones.
            List<SpecificationType> specificationTypes = downloadInformation.IsSimplified ? new List<SpecificationType>()
                : this.GetSpecificationInformation(new[] { downloadInformation.ContentId }).Select(s => s.SpecificationType).ToList();
            // The condition selects the category's products by id. WriteProductTemplate binds
            // @contentId to downloadInformation.ContentId and adds the status filter.
            return this.WriteProductTemplate(downloadInformation, "p.product_id IN (SELECT product_id FROM product_to_category WHERE category_id = @contentId)", specificationTypes);
        }

        /// <summary>
        /// Writes the report of a category's products: all of them (RequestedReport AllProducts) or the live ones. Returns the
        /// file's path.
        /// </summary>
        public string CreateProductExcelReportForCategory(ExcelDownloadInformation downloadInformation)
        {
            // Only the exact string "LiveProducts" narrows the report to enabled products; any
            // other value, null included, reports all of them.
            ProductStatus status = downloadInformation.RequestedReport == "LiveProducts" ? ProductStatus.Enabled : ProductStatus.All;
            // These seven headers line up with the seven fixed values that ReadProducts puts first
            // in each row.
            List<string> columns = new List<string> { "Product Id", "Product Name", "Catalog Number", "Url Name", "Url", "Rank", "Enabled" };
            // An empty specification list makes ReadProducts' specification_values array empty, so
            // each row holds exactly the seven values above.
            List<object[]> rows = ReadProducts(downloadInformation.ContentId, status, new List<SpecificationInformation>());
            // The report name doubles as the file name prefix; a null RequestedReport gives
            // "Products".
            return WriteExcel(downloadInformation, downloadInformation.RequestedReport ?? "Products", columns, rows);
        }

        /// <summary>
        /// Makes the content's completeness factors those of the list.
        /// </summary>
        public void SaveProductCompletenessFactors(ContentType contentType, int contentId, ProductCompletenessFactorCollection factors)
        {
            // Deletes the content's stored factors whose ids are not among the list's positive
            // ids. New factors (Id 0) are left out of keep, so an empty list or a list of only new
            // factors deletes every stored factor of the content.
            DataAccess.Execute(
                "DELETE FROM product_completeness_factor WHERE content_type_id = @contentType AND content_id = @contentId AND NOT (product_completeness_factor_id = ANY (@keep))",
                new { contentType = (int)contentType, contentId, keep = factors.Select(f => f.Id).Where(id => id > 0).ToArray() });
            foreach (ProductCompletenessFactor factor in factors)
            {
                // Binds every factor to this content first, so a factor read from another content
                // is saved under this one.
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
                // Id 0 inserts; any other Id updates. Unlike SaveProductCompletenessFactor, this
                // UPDATE also rewrites which factor content the row points at.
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
            // The order of these ids fixes the order of the specification columns. unnest WITH
            // ORDINALITY numbers them, and ORDER BY t.n keeps that order inside the ARRAY.
            int[] specificationTypeIds = specifications.Select(s => s.SpecificationType.Id).ToArray();
            // For each product, the inner ARRAY holds one element per specification type id, with
            // "" where the product has no value. Example: ids [5, 9] and a product with a value
            // only for type 9 give {"", value}. The status test keeps every product when @status
            // is 3; otherwise it keeps those whose enabled equals (@status = 1). Each row is the
            // seven fixed values followed by that array.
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
        internal static string WriteExcel(ExcelDownloadInformation downloadInformation, string name, List<string> columns, IEnumerable<object[]> rows)
        {
            // MapPath resolves the virtual folder under the web application. When it gives null,
            // the folder falls back to an Excel folder under the temp path.
            string folder = HostingEnvironment.MapPath("~/App_Data/Excel") ?? Path.Combine(Path.GetTempPath(), "Excel");
            // CreateDirectory does nothing when the folder already exists, so each call can make
            // sure of it without a check.
            Directory.CreateDirectory(folder);
            // Only ExcelFormat.Excel2003 gives the binary .xls format; any other value writes
            // .xlsx.
            bool xls = downloadInformation.ExcelFormat == ExcelFormat.Excel2003;
            // The file name joins the name, the content id and the local time to the second, as in
            // "LiveProducts_42_<yyyyMMdd_HHmmss>.xlsx". The invariant culture keeps the digits and
            // separators the same whatever the server's culture.
            string path = Path.Combine(
                folder,
                string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2:yyyyMMdd_HHmmss}.{3}", name, downloadInformation.ContentId, DateTime.Now, xls ? "xls" : "xlsx"));
            // The using disposes the ExcelEngine after the workbook has been saved and closed.
            using (ExcelEngine engine = new ExcelEngine())
            {
                IWorkbook workbook = engine.Excel.Workbooks.Create(1);
                // Version is set before anything is saved, so the file's format matches the
                // extension chosen above.
                workbook.Version = xls ? ExcelVersion.Excel97to2003 : ExcelVersion.Excel2007;
                IWorksheet sheet = workbook.Worksheets[0];
                // XlsIO ranges count from 1, so index c goes to column c + 1, and the headers fill
                // row 1 in bold.
                for (int c = 0; c < columns.Count; c++)
                {
                    sheet.Range[1, c + 1].Value = columns[c];
                    sheet.Range[1, c + 1].CellStyle.Font.Bold = true;
                }

                // Data starts on row 2, under the headers. Each values array fills one row from
                // column 1, and rows may be longer than the header list.
                int row = 2;
                foreach (object[] values in rows)
                {
                    for (int c = 0; c < values.Length; c++)
                    {
                        // Every value is written as text. Convert.ToString with the invariant
                        // culture turns null into "", true into "True" and 2.5 into "2.5",
                        // whatever the server's culture.
                        sheet.Range[row, c + 1].Value = Convert.ToString(values[c], CultureInfo.InvariantCulture);
                    }

                    row++;
                }

                workbook.SaveAs(path);
                workbook.Close();
            }

            // Returns the path, not the workbook, because the workbook is closed inside the using.
            return path;
        }

        private static SpecificationTypeCollection SpecificationTypes(string sql, object args)
        {
            // Runs a specification type query and sets TotalCount to the number of rows read. For
            // these unpaged queries, that number is the count of all matches.
            SpecificationTypeCollection types = new SpecificationTypeCollection();
            types.AddRange(DataAccess.Query(sql, args, ReadSpecificationType));
            types.TotalCount = types.Count;
            return types;
        }

        /// <summary>
        /// The site's vendors whose names hold the search text, from startIndex to endIndex (1-based), sorted by the column given
        /// (vendor_name, vendor_id; none: by name) and order (asc, desc), with the count of all in TotalCount.
        /// </summary>
        public VendorCollection GetVendors(int siteId, string sortExpression, string sortOrder, int startIndex, int endIndex, string searchText)
        {
            // The search is a contains match; a null text gives "%%", which matches every name.
            // offset and count turn the 1-based inclusive range into OFFSET and LIMIT: startIndex
            // 11 and endIndex 20 give offset 10 and count 10. An endIndex below startIndex gives
            // count 0, and so no rows.
            var args = new { siteId, search = "%" + (searchText ?? string.Empty) + "%", offset = Math.Max(startIndex - 1, 0), count = Math.Max(endIndex - startIndex + 1, 0) };
            const string Where = " WHERE site_id = @siteId AND vendor_name ILIKE @search";
            // Only two fixed column names and two directions can reach the ORDER BY text. Any
            // other sortExpression sorts by name, and any order except the exact "desc" sorts
            // ascending.
            string orderBy = (sortExpression == "vendor_id" ? "vendor_id" : "vendor_name") + (sortOrder == "desc" ? " DESC" : " ASC");

            VendorCollection vendors = new VendorCollection();
            // The count runs first, with the same WHERE and args, so TotalCount counts every
            // matching vendor, whatever page is read.
            vendors.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM vendor" + Where, args));
            // vendor_id after the chosen column gives vendors with equal names a fixed order, so
            // consecutive pages neither repeat nor skip a vendor.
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

        #region Vendors

        /// <summary>
        /// Every column ReadVendor reads, under the alias v. GetVendors(criteria) rewrites its "
        /// FROM " to add total_count, so " FROM " must stay unique in this text.
        /// </summary>
        private const string VendorColumns =
            "SELECT v.vendor_id, v.site_id, v.vendor_name, v.internal_name, v.enabled, v.parent_vendor_id, v.rank, v.has_image, v.keywords, v.description FROM vendor v";

        /// <summary>
        /// Read by ReadVendorSettingsTemplate. GetVendorSettingsTemplate appends the alias t
        /// straight after this text, so it must end at the table name.
        /// </summary>
        private const string VendorSettingsTemplateColumns =
            "SELECT vendor_settings_template_id, vendor_id, template_name, sort_order, has_enabled_actions, enabled FROM vendor_settings_template";

        /// <summary>
        /// A page of the site's vendors that the criteria select (one vendor by id, or those whose name or internal name starts with
        /// the name; parents or children; assigned to one of the admin users; enabled or not), in the order of a column; TotalCount is
        /// the count of all that match.
        /// </summary>
        public VendorCollection GetVendors(VendorListQueryParameter criteria)
        {
            string sortColumn;
            // SortColumn picks one of four fixed SQL expressions; anything else, null included,
            // sorts by id. "Name" sorts on lower(vendor_name), so names differing only in case
            // sort together.
            switch (criteria.SortColumn)
            {
                case "Name":
                    sortColumn = "lower(v.vendor_name)";
                    break;
                case "Rank":
                    sortColumn = "v.rank";
                    break;
                case "Enabled":
                    sortColumn = "v.enabled";
                    break;
                default:
                    sortColumn = "v.vendor_id";
                    break;
            }

            // The admin user ids arrive as a comma separated string. An empty array makes
            // cardinality 0 and turns that filter off.
            int[] adminUserIds = StringHelper.GetIntegerListFromCommaSeparatedList(criteria.AdminUserIds).ToArray();
            VendorCollection vendors = new VendorCollection();
            int total;
            // The filter rules, read from the WHERE: a VendorId above 0 picks that one vendor and
            // turns the name filter off. Otherwise an empty or null name keeps all vendors, and
            // any other name must start the vendor name or the internal name. vendorType 0 keeps
            // all vendors, 1 keeps those without a parent, and any other value keeps those with
            // one. A null Enabled keeps both states. Only the exact "desc" sorts descending, and
            // vendor_id breaks ties.
            vendors.AddRange(DataAccess.QueryPage(
                VendorColumns.Replace(" FROM ", ", count(*) OVER () AS total_count FROM ") +
                " WHERE v.site_id = @SiteId AND (@VendorId = 0 OR v.vendor_id = @VendorId) AND (@VendorId > 0 OR coalesce(@VendorName::text, '') = '' " +
                "OR v.vendor_name ILIKE @VendorName::text || '%' OR v.internal_name ILIKE @VendorName::text || '%') " +
                "AND (@vendorType = 0 OR (@vendorType = 1) = (v.parent_vendor_id IS NULL)) " +
                "AND (cardinality(@adminUserIds) = 0 OR v.vendor_id IN (SELECT vendor_id FROM admin_user_to_vendor WHERE user_id = ANY (@adminUserIds))) " +
                "AND (@Enabled::boolean IS NULL OR v.enabled = @Enabled) " +
                "ORDER BY " + sortColumn + (criteria.SortOrder == "desc" ? " DESC" : string.Empty) + ", v.vendor_id OFFSET @offset LIMIT @count",
                new
                {
                    criteria.SiteId,
                    criteria.VendorId,
                    criteria.VendorName,
                    vendorType = (int)criteria.VendorType,
                    adminUserIds,
                    criteria.Enabled,
                    offset = Math.Max(criteria.StartIndex - 1, 0),
                    count = Math.Max(criteria.EndIndex - criteria.StartIndex + 1, 0)
                },
                ReadVendor,
                out total));
            vendors.TotalCount = total;
            return vendors;
        }

        /// <summary>
        /// Adds (Id 0) or updates the vendor; Id is set to the row's.
        /// </summary>
        public void SaveVendor(Vendor vendor)
        {
            // One args object feeds both statements; only the INSERT writes SiteId.
            var args = new { vendor.Id, vendor.SiteId, vendor.Name, vendor.InternalName, vendor.Enabled, vendor.ParentVendorId, vendor.Rank, vendor.HasImage, vendor.KeyWords, vendor.Description };
            // Both statements return vendor_id, so one ExecuteScalar writes the key back either
            // way. A positive Id updates the row; anything else inserts one.
            vendor.Id = (int)DataAccess.ExecuteScalar(vendor.Id > 0
                ? "UPDATE vendor SET vendor_name = @Name, internal_name = @InternalName, enabled = @Enabled, parent_vendor_id = @ParentVendorId, rank = @Rank, " +
                  "has_image = @HasImage, keywords = @KeyWords, description = @Description WHERE vendor_id = @Id RETURNING vendor_id"
                : "INSERT INTO vendor (site_id, vendor_name, internal_name, enabled, parent_vendor_id, rank, has_image, keywords, description) VALUES (@SiteId, @Name, " +
                  "@InternalName, @Enabled, @ParentVendorId, @Rank, @HasImage, @KeyWords, @Description) RETURNING vendor_id",
                args);
        }

        /// <summary>
        /// The child vendors of the vendor on the site, by name.
        /// </summary>
        public VendorCollection GetChildVendorsByParentVendorId(int siteId, int parentVendorId)
        {
            VendorCollection vendors = new VendorCollection();
            // Returns only direct children (parent_vendor_id equal to the vendor), ordered by name
            // with id breaking ties. ReadVendor needs the full VendorColumns.
            vendors.AddRange(DataAccess.Query(VendorColumns + " WHERE v.site_id = @siteId AND v.parent_vendor_id = @parentVendorId ORDER BY v.vendor_name, v.vendor_id", new { siteId, parentVendorId }, ReadVendor));
            return vendors;
        }

        /// <summary>
        /// Makes the vendors of the first list (ids, comma separated) children of the vendor and frees those of the second.
        /// </summary>
        public void SaveChildVendorsList(int vendorId, string childVendorIds, string removedChildVendorIds)
        {
            // The two UPDATEs run in order, removals first and then additions, so an id in both
            // lists ends up a child. A removal only touches vendors whose parent is this vendor.
            // vendor_id <> @vendorId keeps a vendor from becoming its own parent. An empty string
            // gives an empty array, and ANY of an empty array matches nothing.
            DataAccess.Execute(
                "UPDATE vendor SET parent_vendor_id = NULL WHERE parent_vendor_id = @vendorId AND vendor_id = ANY (@removed); " +
                "UPDATE vendor SET parent_vendor_id = @vendorId WHERE vendor_id = ANY (@children) AND vendor_id <> @vendorId",
                new
                {
                    vendorId,
                    children = StringHelper.GetIntegerListFromCommaSeparatedList(childVendorIds).ToArray(),
                    removed = StringHelper.GetIntegerListFromCommaSeparatedList(removedChildVendorIds).ToArray()
                });
        }

        /// <summary>
        /// Disables the child vendors of a vendor that is disabled, when asked to.
        /// </summary>
        public void DisableChildVendors(Vendor vendor, bool disableChildVendors)
        {
            // Acts only when both conditions hold. It never enables children, and it disables only
            // direct children (parent_vendor_id = Id), not their own children.
            if (disableChildVendors && !vendor.Enabled)
            {
                DataAccess.Execute("UPDATE vendor SET enabled = FALSE WHERE parent_vendor_id = @Id", new { vendor.Id });
            }
        }

        /// <summary>
        /// Gives the target vendor the products, categories, associations and admin users of the source vendor and of its children
        /// (sourceChildVendorString: their ids, comma separated), makes the source's children the target's (or its parent's) and
        /// disables the source.
        /// </summary>
        public bool MoveVendorToVendor(Vendor sourceVendor, Vendor targetVendor, int siteId, VendorCollection sourceChildVendors, string sourceChildVendorString)
        {
            // The products, categories, associations and admin users are taken from the vendors
            // whose ids are in sourceChildVendorString. sourceVendor.Id itself takes part in the
            // re-parenting and disabling steps.
            int[] sourceIds = StringHelper.GetIntegerListFromCommaSeparatedList(sourceChildVendorString).ToArray();
            // parent decides where the source's children go: a target that has a parent passes
            // them to that parent, and a top-level target takes them itself. Example: target 7
            // with parent 3 gives parent 3; target 7 without a parent gives 7.
            var args = new { sourceIds, source = sourceVendor.Id, target = targetVendor.Id, parent = targetVendor.ParentVendorId ?? targetVendor.Id, vendor = (int)ContentType.Vendor };
            // All the statements run in one ambient transaction. Disposing the scope without
            // Complete rolls everything back, so a failing step leaves no partial move.
            using (TransactionScope scope = new TransactionScope())
            {
                // The steps, in order: copy each product's source links to the target once,
                // enabled when any source link was (bool_or), leaving an existing target link as
                // it is (DO NOTHING); drop the source links; move manufacturer ids. Category links
                // get the same three-step treatment. Associations are then pointed at the target,
                // unless that content already has one to the target. Admin users are copied to the
                // target, enabled, with the smallest of their sites. Finally the source's children
                // are re-parented and the source is disabled.
                DataAccess.Execute(
                    "INSERT INTO product_vendor (product_id, vendor_id, enabled) SELECT product_id, @target, bool_or(enabled) FROM product_vendor " +
                    "WHERE vendor_id = ANY (@sourceIds) GROUP BY product_id ON CONFLICT (product_id, vendor_id) DO NOTHING; " +
                    "DELETE FROM product_vendor WHERE vendor_id = ANY (@sourceIds) AND vendor_id <> @target; " +
                    "UPDATE product SET manufacturer_id = @target WHERE manufacturer_id = ANY (@sourceIds); " +
                    "INSERT INTO category_vendor (category_id, vendor_id, enabled) SELECT category_id, @target, bool_or(enabled) FROM category_vendor " +
                    "WHERE vendor_id = ANY (@sourceIds) GROUP BY category_id ON CONFLICT (category_id, vendor_id) DO NOTHING; " +
                    "DELETE FROM category_vendor WHERE vendor_id = ANY (@sourceIds) AND vendor_id <> @target; " +
                    "UPDATE content_to_content c SET associated_content_id = @target WHERE associated_content_type_id = @vendor AND associated_content_id = ANY (@sourceIds) " +
                    "AND NOT EXISTS (SELECT 1 FROM content_to_content t WHERE t.site_id = c.site_id AND t.content_type_id = c.content_type_id AND t.content_id = c.content_id " +
                    "AND t.associated_content_type_id = @vendor AND t.associated_content_id = @target); " +
                    "INSERT INTO admin_user_to_vendor (user_id, vendor_id, site_id, enabled) SELECT user_id, @target, min(site_id), TRUE FROM admin_user_to_vendor " +
                    "WHERE vendor_id = ANY (@sourceIds) GROUP BY user_id ON CONFLICT (user_id, vendor_id) DO NOTHING; " +
                    "UPDATE vendor SET parent_vendor_id = @parent WHERE parent_vendor_id = @source AND vendor_id <> @parent; " +
                    "UPDATE vendor SET enabled = FALSE WHERE vendor_id = @source",
                    args);
                scope.Complete();
            }

            // The result is true once the transaction has committed; a failing statement throws
            // instead.
            return true;
        }

        /// <summary>
        /// The vendor's parameters.
        /// </summary>
        public VendorParameterCollection GetVendorParametersByVendorId(int vendorId)
        {
            VendorParameterCollection parameters = new VendorParameterCollection();
            // Each parameter type id becomes a ParameterType, in key order.
            parameters.AddRange(DataAccess.Query(
                "SELECT vendor_parameter_id, vendor_id, parameter_type_id, parameter_value, enabled FROM vendor_parameter WHERE vendor_id = @vendorId ORDER BY vendor_parameter_id",
                new { vendorId },
                r => new VendorParameter
                {
                    Id = r.Get<int>("vendor_parameter_id"),
                    VendorId = r.Get<int>("vendor_id"),
                    ParameterType = (ParameterType)r.Get<int>("parameter_type_id"),
                    ParameterValue = r.Get<string>("parameter_value"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return parameters;
        }

        /// <summary>
        /// Adds or updates each of the vendor's parameters (one of a type a vendor).
        /// </summary>
        public void SaveVendorParameters(Vendor vendor, VendorParameterCollection parameters)
        {
            // Each parameter is an upsert keyed by (vendor_id, parameter_type_id). A type the
            // vendor already has gets the new value, and either way the row ends up enabled.
            // Parameters missing from the list stay as stored; none are deleted.
            foreach (VendorParameter parameter in parameters)
            {
                parameter.VendorId = vendor.Id;
                parameter.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO vendor_parameter (vendor_id, parameter_type_id, parameter_value, enabled) VALUES (@VendorId, @type, @ParameterValue, TRUE) " +
                    "ON CONFLICT (vendor_id, parameter_type_id) DO UPDATE SET parameter_value = EXCLUDED.parameter_value, enabled = TRUE RETURNING vendor_parameter_id",
                    new { parameter.VendorId, type = (int)parameter.ParameterType, parameter.ParameterValue });
            }
        }

        /// <summary>
        /// Makes the vendor's specifications those of the list.
        /// </summary>
        public void SaveVendorSpecifications(Vendor vendor, SpecificationCollection specifications)
        {
            // Specification types missing from the list are deleted first; an empty list deletes
            // all the vendor's specifications.
            DataAccess.Execute(
                "DELETE FROM vendor_specification WHERE vendor_id = @vendorId AND NOT (specification_type_id = ANY (@keep))",
                new { vendorId = vendor.Id, keep = specifications.Select(s => s.SpecificationTypeId).ToArray() });
            // Each remaining entry upserts on (vendor_id, specification_type_id), so two entries
            // of one type leave the later one's values. The returned key lands in Id whether the
            // row was new or existing.
            foreach (Specification specification in specifications)
            {
                specification.ContentType = ContentType.Vendor;
                specification.ContentId = vendor.Id;
                specification.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO vendor_specification (vendor_id, specification_type_id, specification_value, display_options, enabled) " +
                    "VALUES (@ContentId, @SpecificationTypeId, @SpecificationValue, @DisplayOptions, @Enabled) ON CONFLICT (vendor_id, specification_type_id) " +
                    "DO UPDATE SET specification_value = EXCLUDED.specification_value, display_options = EXCLUDED.display_options, enabled = EXCLUDED.enabled " +
                    "RETURNING vendor_specification_id",
                    new { specification.ContentId, specification.SpecificationTypeId, specification.SpecificationValue, specification.DisplayOptions, specification.Enabled });
            }
        }

        /// <summary>
        /// Saves the vendor's fixed URL; a vendor without one gets its name's, shown on the site's VendorDetail page.
        /// </summary>
        public void SaveVendorFixedUrl(Vendor vendor, FixedUrl fixedUrl)
        {
            // A null fixedUrl becomes a new one, so every call ends in a SaveFixedUrl for the
            // vendor.
            fixedUrl = fixedUrl ?? new FixedUrl();
            if (string.IsNullOrEmpty(fixedUrl.Url))
            {
                // The default URL is "/" + the name as StringHelper.FormatUrl renders it + "-" +
                // the id + "/". The id keeps two vendors of the same name apart. Example: vendor
                // 15 gives "/<formatted name>-15/".
                fixedUrl.Url = "/" + StringHelper.FormatUrl(vendor.Name) + "-" + vendor.Id.ToString(CultureInfo.InvariantCulture) + "/";
            }

            // A page id already set is kept. Otherwise the site's VendorDetail page is looked up,
            // and a null answer gives 0.
            fixedUrl.PageId = fixedUrl.PageId > 0 ? fixedUrl.PageId : new SiteService().GetPageIdForSiteByName(vendor.SiteId, "VendorDetail") ?? 0;
            fixedUrl.SiteId = vendor.SiteId;
            fixedUrl.ContentType = ContentType.Vendor;
            fixedUrl.ContentId = vendor.Id;
            fixedUrl.Enabled = true;
            new FixedUrlService().SaveFixedUrl(fixedUrl);
        }

        /// <summary>
        /// Makes the articles associated with the vendor those of the list (the vendor is the associated content of each),
        /// inserting the new ones batchSize at a time.
        /// </summary>
        public void SaveVendorAssociations(Vendor vendor, VendorToContentAssociationCollection associations, int batchSize)
        {
            // One ContentService serves every save below.
            ContentService contentService = new ContentService();
            List<ContentToContent> contents = associations.Select(a => a.ContentToContent).ToList();
            // Deletes the stored associations whose associated content is this vendor and whose
            // ids are not kept. keep holds only the list's positive ids, so new entries never
            // protect a stored row, and an empty list deletes them all.
            DataAccess.Execute(
                "DELETE FROM content_to_content WHERE associated_content_type_id = @vendor AND associated_content_id = @vendorId AND NOT (content_to_content_id = ANY (@keep))",
                new { vendor = (int)ContentType.Vendor, vendorId = vendor.Id, keep = contents.Where(c => c.Id > 0).Select(c => c.Id).ToArray() });
            // Existing associations are saved one by one, outside any transaction scope opened
            // here.
            foreach (ContentToContent content in contents.Where(c => c.Id > 0))
            {
                contentService.SaveContentToContent(content);
            }

            // New entries are saved in batches, each in its own transaction. Example: 250 new
            // entries with batchSize 100 give scopes of 100, 100 and 50, and a failure rolls back
            // only its own batch.
            List<ContentToContent> added = contents.Where(c => c.Id == 0).ToList();
            for (int start = 0; start < added.Count; start += batchSize)
            {
                using (TransactionScope scope = new TransactionScope())
                {
                    foreach (ContentToContent content in added.Skip(start).Take(batchSize))
                    {
                        // Each new association points at this vendor, on the vendor's site, before
                        // it is saved.
                        content.AssociatedContentType = ContentType.Vendor;
                        content.AssociatedContentId = vendor.Id;
                        content.AssociatedSiteId = vendor.SiteId;
                        contentService.SaveContentToContent(content);
                    }

                    scope.Complete();
                }
            }
        }

        /// <summary>
        /// Makes the vendor's admin users those of the list.
        /// </summary>
        public void SaveAdminUserToVendorAssociations(Vendor vendor, AdminUserToVendorCollection adminUserToVendors)
        {
            // Keyed by user id: stored links whose user is not in the list are deleted, and an
            // empty list removes every admin user from the vendor.
            DataAccess.Execute(
                "DELETE FROM admin_user_to_vendor WHERE vendor_id = @vendorId AND NOT (user_id = ANY (@keep))",
                new { vendorId = vendor.Id, keep = adminUserToVendors.Select(a => a.UserId).ToArray() });
            UserService userService = new UserService();
            foreach (AdminUserToVendor adminUserToVendor in adminUserToVendors)
            {
                // Each link is bound to the vendor before UserService saves it.
                adminUserToVendor.VendorId = vendor.Id;
                userService.SaveUserToVendor(adminUserToVendor);
            }
        }

        /// <summary>
        /// Makes the vendor's contacts those of the list, each with its e-mails, addresses, phones, websites and locations.
        /// </summary>
        public void SaveVendorContactInformations(Vendor vendor, ContactInformationCollection contacts)
        {
            // Deletes the vendor's contacts that are not kept, together with their
            // content_location rows, locations first. Only contacts with a contact_type_id take
            // part; stored rows without one are left alone. New contacts (Id 0) are not in keep.
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @contactType AND content_id IN (SELECT contact_id FROM contact WHERE contact_entity_type_id = @vendorEntity " +
                "AND contact_entity_id = @vendorId AND contact_type_id IS NOT NULL AND NOT (contact_id = ANY (@keep))); " +
                "DELETE FROM contact WHERE contact_entity_type_id = @vendorEntity AND contact_entity_id = @vendorId AND contact_type_id IS NOT NULL AND NOT (contact_id = ANY (@keep))",
                new { contactType = (int)ContentType.Contact, vendorEntity = (int)ContactEntityType.Vendor, vendorId = vendor.Id, keep = contacts.Select(c => c.Contact.Id).Where(id => id > 0).ToArray() });
            ContactService contactService = new ContactService();
            LocationService locationService = new LocationService();
            foreach (ContactInformation contact in contacts)
            {
                // Each contact is bound to the vendor as its owner, and enabled, before
                // ContactService saves it.
                contact.Contact.ContactEntityTypeId = ContactEntityType.Vendor;
                contact.Contact.ContactEntityId = vendor.Id;
                contact.Contact.Enabled = true;
                contactService.SaveContactInformation(contact);
                // The id arrays are built after SaveContactInformation, so they hold whatever ids
                // that call left on the items. The contact's stored e-mails, addresses, phones and
                // websites that are not among them are deleted, and an empty list deletes every
                // row of that kind.
                DataAccess.Execute(
                    "DELETE FROM contact_email WHERE contact_id = @id AND NOT (contact_email_id = ANY (@emails)); " +
                    "DELETE FROM contact_address WHERE contact_id = @id AND NOT (contact_address_id = ANY (@addresses)); " +
                    "DELETE FROM contact_phone WHERE contact_id = @id AND NOT (contact_phone_id = ANY (@phones)); " +
                    "DELETE FROM contact_website WHERE contact_id = @id AND NOT (contact_website_id = ANY (@websites))",
                    new
                    {
                        id = contact.Contact.Id,
                        emails = contact.Emails.Select(e => e.ContactEmail.Id).ToArray(),
                        addresses = contact.Addresses.Select(a => a.ContactAddress.Id).ToArray(),
                        phones = contact.Phones.Select(p => p.ContactPhone.Id).ToArray(),
                        websites = contact.Websites.Select(w => w.ContactWebsite.Id).ToArray()
                    });
                // Saves the contact's locations, then clears DeletedLocations so a later save of
                // the same object does not pass them again.
                locationService.SaveContentLocations(ContentType.Contact, contact.Contact.Id, contact.ModifiedLocations, contact.DeletedLocations);
                contact.DeletedLocations.Clear();
            }
        }

        /// <summary>
        /// Saves the vendor's locations (on its site) and deletes the removed ones; when asked to, gives all its products the vendor's
        /// locations.
        /// </summary>
        public void SaveVendorLocations(Vendor vendor, ContentLocationCollection modifiedLocations, ContentLocationCollection deletedLocations, bool updateAllProductsLocation)
        {
            // Stamps every modified location with the vendor's site before saving, overwriting any
            // site it had.
            foreach (ContentLocation location in modifiedLocations)
            {
                location.SiteId = vendor.SiteId;
            }

            new LocationService().SaveContentLocations(ContentType.Vendor, vendor.Id, modifiedLocations, deletedLocations);
            // Cleared after the save, so the same deletions are not handed to LocationService
            // twice.
            deletedLocations.Clear();
            if (updateAllProductsLocation)
            {
                // Replaces rather than merges: every location of the vendor's products is deleted,
                // then each vendor location is copied to each product. It runs after
                // SaveContentLocations, so the copy reads the locations just saved. Example: 3
                // vendor locations and 40 linked products give 120 product location rows.
                DataAccess.Execute(
                    "DELETE FROM content_location WHERE content_type_id = @product AND content_id IN (SELECT product_id FROM product_vendor WHERE vendor_id = @vendorId); " +
                    "INSERT INTO content_location (site_id, content_type_id, content_id, location_type_id, location_id, exclude, enabled) " +
                    "SELECT l.site_id, @product, pv.product_id, l.location_type_id, l.location_id, l.exclude, l.enabled FROM content_location l " +
                    "JOIN product_vendor pv ON pv.vendor_id = l.content_id WHERE l.content_type_id = @vendor AND l.content_id = @vendorId",
                    new { product = (int)ContentType.Product, vendor = (int)ContentType.Vendor, vendorId = vendor.Id });
            }
        }

        /// <summary>
        /// Makes the vendor's currency locations those of the list.
        /// </summary>
        public void SaveVendorCurrencyLocations(int vendorId, VendorCurrencyLocationCollection currencyLocations)
        {
            // Deletes the vendor's rows that are not among the list's positive ids; an empty list
            // deletes them all.
            DataAccess.Execute(
                "DELETE FROM vendor_currency_location WHERE vendor_id = @vendorId AND NOT (vendor_currency_location_id = ANY (@keep))",
                new { vendorId, keep = currencyLocations.Select(c => c.Id).Where(id => id > 0).ToArray() });
            foreach (VendorCurrencyLocation currencyLocation in currencyLocations)
            {
                currencyLocation.VendorId = vendorId;
                var args = new { currencyLocation.Id, vendorId, type = (int)currencyLocation.LocationType, currencyLocation.LocationId, currencyLocation.CurrencyId, currencyLocation.Enabled };
                // Both statements return the key, so Id is set either way. The INSERT writes the
                // vendorId argument, not the entry's own vendor id.
                currencyLocation.Id = (int)DataAccess.ExecuteScalar(currencyLocation.Id > 0
                    ? "UPDATE vendor_currency_location SET location_type_id = @type, location_id = @LocationId, currency_id = @CurrencyId, enabled = @Enabled " +
                      "WHERE vendor_currency_location_id = @Id RETURNING vendor_currency_location_id"
                    : "INSERT INTO vendor_currency_location (vendor_id, location_type_id, location_id, currency_id, enabled) VALUES (@vendorId, @type, @LocationId, " +
                      "@CurrencyId, @Enabled) RETURNING vendor_currency_location_id",
                    args);
            }
        }

        /// <summary>
        /// Gives all the vendor's products of the site the vendor's currency locations.
        /// </summary>
        public void SaveVendorCurrencyLocationToProducts(int vendorId, VendorCurrencyLocationCollection currencyLocations, int siteId)
        {
            // Copies from the stored vendor_currency_location rows, so SaveVendorCurrencyLocations
            // must run first for new entries to be copied. Each of the vendor's products on the
            // site loses all its currency locations and receives the vendor's enabled ones.
            // Products on other sites keep theirs.
            DataAccess.Execute(
                "DELETE FROM product_currency_location WHERE product_id IN (SELECT pv.product_id FROM product_vendor pv JOIN product p ON p.product_id = pv.product_id " +
                "WHERE pv.vendor_id = @vendorId AND p.site_id = @siteId); " +
                "INSERT INTO product_currency_location (product_id, location_type_id, location_id, currency_id) SELECT pv.product_id, c.location_type_id, c.location_id, " +
                "c.currency_id FROM vendor_currency_location c JOIN product_vendor pv ON pv.vendor_id = c.vendor_id JOIN product p ON p.product_id = pv.product_id " +
                "WHERE c.vendor_id = @vendorId AND c.enabled AND p.site_id = @siteId",
                new { vendorId, siteId });
        }

        /// <summary>
        /// The vendor's office set-up for the lead type on the site, or null.
        /// </summary>
        public VendorOfficeSetup GetVendorOfficeSetupByVendorIdActionIdSiteId(int vendorId, int actionId, int siteId)
        {
            // Matches vendor, action_id and site together, and gives null when no row matches.
            return DataAccess.QuerySingle(
                "SELECT vendor_office_setup_id, vendor_id, site_id, action_id, description, enabled FROM vendor_office_setup WHERE vendor_id = @vendorId AND action_id = @actionId AND site_id = @siteId",
                new { vendorId, actionId, siteId },
                ReadVendorOfficeSetup);
        }

        /// <summary>
        /// Makes the vendor's office set-up on the site the lead types of the list.
        /// </summary>
        public void SaveVendorOfficeSetupInformation(int siteId, int vendorId, VendorOfficeSetupCollection officeSetups)
        {
            // Keyed by action id within the vendor and site: action ids not in the list are
            // deleted for this site, and an empty list deletes them all.
            DataAccess.Execute(
                "DELETE FROM vendor_office_setup WHERE vendor_id = @vendorId AND site_id = @siteId AND NOT (action_id = ANY (@keep))",
                new { vendorId, siteId, keep = officeSetups.Select(o => o.ActionId).ToArray() });
            foreach (VendorOfficeSetup officeSetup in officeSetups)
            {
                officeSetup.VendorId = vendorId;
                // The upsert's conflict key is (vendor_id, action_id) and leaves out site_id. A
                // conflicting row keeps its site and takes the new description and enabled flag.
                officeSetup.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO vendor_office_setup (vendor_id, site_id, action_id, description, enabled) VALUES (@vendorId, @siteId, @ActionId, @Description, @Enabled) " +
                    "ON CONFLICT (vendor_id, action_id) DO UPDATE SET description = EXCLUDED.description, enabled = EXCLUDED.enabled RETURNING vendor_office_setup_id",
                    new { vendorId, siteId, officeSetup.ActionId, officeSetup.Description, officeSetup.Enabled });
            }
        }

        /// <summary>
        /// A new vendor, or a vendor that was enabled or disabled, takes its category links with it.
        /// </summary>
        public void UpdateCategoryHierarchy(Vendor originalVendor, Vendor vendor)
        {
            // A null originalVendor means a new vendor; otherwise only a change of Enabled
            // triggers the update. Example: a vendor switched from enabled to disabled disables
            // all its category_vendor rows.
            if (originalVendor == null || originalVendor.Enabled != vendor.Enabled)
            {
                DataAccess.Execute("UPDATE category_vendor SET enabled = @Enabled WHERE vendor_id = @Id", new { vendor.Id, vendor.Enabled });
            }
        }

        /// <summary>
        /// Saves the vendor's metadata (content type Vendor).
        /// </summary>
        public void SaveVendorMetadata(ContentMetadata metadata, Vendor vendor)
        {
            // Binds the metadata to the vendor (site, type and id) and enables it before
            // ContentService saves it.
            metadata.SiteId = vendor.SiteId;
            metadata.ContentType = ContentType.Vendor;
            metadata.ContentId = vendor.Id;
            metadata.Enabled = true;
            new ContentService().SaveContentMetadata(metadata);
        }

        /// <summary>
        /// The vendor's settings templates.
        /// </summary>
        public VendorSettingsTemplateCollection GetVendorSettingsTemplateByVendorIdList(int vendorId)
        {
            VendorSettingsTemplateCollection templates = new VendorSettingsTemplateCollection();
            // Ordered by sort_order and then id, the same order GetVendorSettingsTemplate uses to
            // pick the first matching template.
            templates.AddRange(DataAccess.Query(VendorSettingsTemplateColumns + " WHERE vendor_id = @vendorId ORDER BY sort_order, vendor_settings_template_id", new { vendorId }, ReadVendorSettingsTemplate));
            return templates;
        }

        /// <summary>
        /// Makes the vendor's settings templates those of the list, each with its categories, locations, price groups (with their
        /// locations) and actions.
        /// </summary>
        public void SaveVendorSettingsTemplateInformationList(int vendorId, int siteId, VendorSettingsTemplateInformationCollection templates)
        {
            LocationService locationService = new LocationService();
            // Only positive ids count as kept, so an empty list removes every template of the
            // vendor.
            int[] keep = templates.Select(t => t.VendorSettingsTemplate.Id).Where(id => id > 0).ToArray();
            // Order matters here: the rows that point at removed templates go first. Those are the
            // templates' content locations, the locations of their price groups and their action
            // contents. The template rows themselves are deleted last.
            DataAccess.Execute(
                "DELETE FROM content_location WHERE (content_type_id = @templateType AND content_id IN (SELECT vendor_settings_template_id FROM vendor_settings_template " +
                "WHERE vendor_id = @vendorId AND NOT (vendor_settings_template_id = ANY (@keep)))) OR (content_type_id = @currencyType AND content_id IN " +
                "(SELECT c.vendor_settings_template_currency_id FROM vendor_settings_template_currency c JOIN vendor_settings_template t " +
                "ON t.vendor_settings_template_id = c.vendor_settings_template_id WHERE t.vendor_id = @vendorId AND NOT (t.vendor_settings_template_id = ANY (@keep)))); " +
                "DELETE FROM action_content WHERE content_type_id = @templateType AND content_id IN (SELECT vendor_settings_template_id FROM vendor_settings_template " +
                "WHERE vendor_id = @vendorId AND NOT (vendor_settings_template_id = ANY (@keep))); " +
                "DELETE FROM vendor_settings_template WHERE vendor_id = @vendorId AND NOT (vendor_settings_template_id = ANY (@keep))",
                new { vendorId, keep, templateType = (int)ContentType.VendorSettingsTemplate, currencyType = (int)ContentType.VendorCurrencyLocation });
            // Each template is saved first, so that its categories, locations, price groups and
            // actions below can use its id, new or old.
            foreach (VendorSettingsTemplateInformation information in templates)
            {
                VendorSettingsTemplate template = information.VendorSettingsTemplate;
                template.VendorId = vendorId;
                var args = new { template.Id, vendorId, template.Name, template.SortOrder, information.HasEnabledActions, template.Enabled };
                // Both statements return the key. has_enabled_actions comes from the information
                // object, not from the template.
                template.Id = (int)DataAccess.ExecuteScalar(template.Id > 0
                    ? "UPDATE vendor_settings_template SET template_name = @Name, sort_order = @SortOrder, has_enabled_actions = @HasEnabledActions, enabled = @Enabled " +
                      "WHERE vendor_settings_template_id = @Id RETURNING vendor_settings_template_id"
                    : "INSERT INTO vendor_settings_template (vendor_id, template_name, sort_order, has_enabled_actions, enabled) VALUES (@vendorId, @Name, @SortOrder, " +
                      "@HasEnabledActions, @Enabled) RETURNING vendor_settings_template_id",
                    args);

                // Deletes the template's categories that are not among the list's positive ids.
                // The categories that are kept are not updated.
                DataAccess.Execute(
                    "DELETE FROM vendor_settings_template_category WHERE vendor_settings_template_id = @Id AND NOT (vendor_settings_template_category_id = ANY (@keep))",
                    new { template.Id, keep = information.ModifiedCategories.Select(c => c.Id).Where(id => id > 0).ToArray() });
                // Only new categories (Id 0) are inserted, so an existing entry whose CategoryId
                // or Enabled changed keeps its stored values.
                foreach (VendorSettingsTemplateCategory category in information.ModifiedCategories.Where(c => c.Id == 0))
                {
                    category.VendorSettingsTemplateId = template.Id;
                    category.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO vendor_settings_template_category (vendor_settings_template_id, category_id, enabled) VALUES (@VendorSettingsTemplateId, @CategoryId, @Enabled) " +
                        "RETURNING vendor_settings_template_category_id",
                        new { category.VendorSettingsTemplateId, category.CategoryId, category.Enabled });
                }

                // Saves the template's own locations, then clears DeletedLocations so they are not
                // sent again.
                locationService.SaveContentLocations(ContentType.VendorSettingsTemplate, template.Id, information.ModifiedLocations, information.DeletedLocations);
                information.DeletedLocations.Clear();

                // Price groups (vendor_settings_template_currency rows) of the template that are
                // not kept are removed, their content locations first.
                int[] keepCurrencies = information.ModifiedCurrencyLocations.Select(c => c.VendorSettingsTemplateCurrency.Id).Where(id => id > 0).ToArray();
                DataAccess.Execute(
                    "DELETE FROM content_location WHERE content_type_id = @currencyType AND content_id IN (SELECT vendor_settings_template_currency_id " +
                    "FROM vendor_settings_template_currency WHERE vendor_settings_template_id = @Id AND NOT (vendor_settings_template_currency_id = ANY (@keep))); " +
                    "DELETE FROM vendor_settings_template_currency WHERE vendor_settings_template_id = @Id AND NOT (vendor_settings_template_currency_id = ANY (@keep))",
                    new { template.Id, keep = keepCurrencies, currencyType = (int)ContentType.VendorCurrencyLocation });
                // Each price group is inserted or updated, then its locations are saved under the
                // group's id.
                foreach (VendorSettingsTemplateCurrencyLocation currencyLocation in information.ModifiedCurrencyLocations)
                {
                    VendorSettingsTemplateCurrency currency = currencyLocation.VendorSettingsTemplateCurrency;
                    currency.VendorSettingsTemplateId = template.Id;
                    currency.Id = (int)DataAccess.ExecuteScalar(currency.Id > 0
                        ? "UPDATE vendor_settings_template_currency SET currency_id = @CurrencyId, currency_name = @Name WHERE vendor_settings_template_currency_id = @Id " +
                          "RETURNING vendor_settings_template_currency_id"
                        : "INSERT INTO vendor_settings_template_currency (vendor_settings_template_id, currency_id, currency_name) VALUES (@VendorSettingsTemplateId, " +
                          "@CurrencyId, @Name) RETURNING vendor_settings_template_currency_id",
                        new { currency.Id, currency.VendorSettingsTemplateId, currency.CurrencyId, currency.Name });
                    // Locations with ids below zero are reset to 0, the id this class gives a new
                    // row, before LocationService receives them.
                    foreach (ContentLocation location in currencyLocation.UpdatedLocations.Where(l => l.Id < 0))
                    {
                        location.Id = 0;
                    }

                    locationService.SaveContentLocations(ContentType.VendorCurrencyLocation, currency.Id, currencyLocation.UpdatedLocations, currencyLocation.DeletedLocations);
                    currencyLocation.DeletedLocations.Clear();
                }

                // Action contents go through LeadService. Lead action locations go through
                // SaveLeadActionLocations, which rewrites their content locations in full.
                new LeadService().SaveActionContents(ContentType.VendorSettingsTemplate, template.Id, information.ModifiedActionContentInformationList);
                SaveLeadActionLocations(ContentType.VendorSettingsTemplate, template.Id, siteId, information.VendorSettingsTemplateActionLocationInformation, locationService);
            }
        }

        /// <summary>
        /// The count of the vendor's products that are enabled (or disabled).
        /// </summary>
        public int GetProductCountByEnabledStatusVendorId(int vendorId, bool enabled)
        {
            // count(*) is a bigint, so Convert.ToInt32 converts the boxed value.
            return Convert.ToInt32(DataAccess.ExecuteScalar(
                "SELECT count(*) FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id WHERE pv.vendor_id = @vendorId AND p.enabled = @enabled",
                new { vendorId, enabled }), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The count of the vendor's products of the status (Enabled, Disabled or All).
        /// </summary>
        public int GetProductCountByVendorId(int vendorId, ProductStatus productStatus)
        {
            // All is counted as enabled plus disabled, in two queries; Disabled passes false and
            // Enabled passes true.
            return productStatus == ProductStatus.All
                ? this.GetProductCountByEnabledStatusVendorId(vendorId, true) + this.GetProductCountByEnabledStatusVendorId(vendorId, false)
                : this.GetProductCountByEnabledStatusVendorId(vendorId, productStatus == ProductStatus.Enabled);
        }

        /// <summary>
        /// The count of the vendor's products: all of them, or the enabled (live) ones.
        /// </summary>
        public int GetProductCounts(bool allProducts, Vendor vendor)
        {
            // Maps true to All and false to Enabled.
            return this.GetProductCountByVendorId(vendor.Id, allProducts ? ProductStatus.All : ProductStatus.Enabled);
        }

        /// <summary>
        /// Enables or disables the vendor's products (one of them, or those of a category, when given) and their category links.
        /// </summary>
        public void UpdateProductCategoryEnabledStatusByVendorEnabledStatus(int vendorId, bool enabled, int? productId, int? categoryId)
        {
            // Two UPDATEs with the same vendor scope: product rows first, then their category
            // links. A null productId or categoryId turns that filter off, so with both null every
            // linked product and link of the vendor changes. For products, the category filter
            // means "in that category"; for links, only that category's links change.
            DataAccess.Execute(
                "UPDATE product SET enabled = @enabled WHERE product_id IN (SELECT product_id FROM product_vendor WHERE vendor_id = @vendorId) " +
                "AND (@productId::integer IS NULL OR product_id = @productId) " +
                "AND (@categoryId::integer IS NULL OR product_id IN (SELECT product_id FROM product_to_category WHERE category_id = @categoryId)); " +
                "UPDATE product_to_category SET enabled = @enabled WHERE product_id IN (SELECT product_id FROM product_vendor WHERE vendor_id = @vendorId) " +
                "AND (@productId::integer IS NULL OR product_id = @productId) AND (@categoryId::integer IS NULL OR category_id = @categoryId)",
                new { vendorId, enabled, productId, categoryId });
        }

        /// <summary>
        /// Writes the product template of a vendor: a row for each of its products of the status, with the template's columns
        /// (ProductUploadTemplateMandatoryFields). Returns the file's path.
        /// </summary>
        public string CreateProductExcelForVendor(ExcelDownloadInformation downloadInformation)
        {
            // Selects the vendor's products through product_vendor. No specification columns are
            // added for a vendor.
            return this.WriteProductTemplate(downloadInformation, "p.product_id IN (SELECT product_id FROM product_vendor WHERE vendor_id = @contentId)", new List<SpecificationType>());
        }

        /// <summary>
        /// Writes the report of a vendor's products: all of them (RequestedReport AllProducts) or the live ones. Returns the file's path.
        /// </summary>
        public string CreateProductExcelReportForVendor(ExcelDownloadInformation downloadInformation)
        {
            // As for a category, only the exact "LiveProducts" narrows the report to enabled
            // products.
            ProductStatus status = downloadInformation.RequestedReport == "LiveProducts" ? ProductStatus.Enabled : ProductStatus.All;
            List<string> columns = new List<string> { "Product Id", "Product Name", "Catalog Number", "Url Name", "Url", "Rank", "Enabled" };
            // ReadVendorProducts gives the seven values that the headers name, in the same order.
            return WriteExcel(downloadInformation, downloadInformation.RequestedReport ?? "Products", columns, ReadVendorProducts(downloadInformation.ContentId, status));
        }

        /// <summary>
        /// A page (1-based pageIndex) of the vendor's products on the site of a product status of the vendor's summary (a rank,
        /// 5 all, 6 live), by name; TotalCount is the count of all.
        /// </summary>
        public ProductCollection GetProductsByVendorId(int siteId, int vendorId, int pageSize, int pageIndex, int productStatus)
        {
            // The status goes straight into ProductStatusCondition, which picks the rows: 6 keeps
            // enabled products, 7 to 10 keep ranks below 0, 0, 1 and 2, and any other number keeps
            // all. These are the same rank bands that GetVendorTabInformation counts as minimized,
            // standard, featured and featured plus. Example: pageIndex 1, pageSize 10 and status 9
            // give the first ten rank-1 products by name.
            ProductCollection products = new ProductCollection();
            int total;
            products.AddRange(DataAccess.QueryPage(
                "SELECT p.product_id, p.site_id, p.product_name, p.enabled, count(*) OVER () AS total_count FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id " +
                "WHERE pv.vendor_id = @vendorId AND p.site_id = @siteId AND " + ProductStatusCondition + " ORDER BY p.product_name, p.product_id OFFSET @offset LIMIT @pageSize",
                new { siteId, vendorId, status = productStatus, offset = (pageIndex - 1) * pageSize, pageSize },
                ReadProduct,
                out total));
            products.TotalCount = total;
            return products;
        }

        /// <summary>
        /// The vendor's leads on the site, counted by lead type.
        /// </summary>
        public VendorLeadCountCollection GetVendorLeadSummary(int vendorId, int siteId)
        {
            VendorLeadCountCollection counts = new VendorLeadCountCollection();
            // count(*) is a bigint, so it is read as a long and narrowed to int. The rows are
            // sorted by action title.
            counts.AddRange(DataAccess.Query(
                "SELECT a.action_id, a.title, count(*) AS lead_count FROM lead l JOIN action a ON a.action_id = l.action_id WHERE l.vendor_id = @vendorId " +
                "AND l.site_id = @siteId GROUP BY a.action_id, a.title ORDER BY a.title",
                new { vendorId, siteId },
                r => new VendorLeadCounts { VendorId = vendorId, ActionId = r.Get<int>("action_id"), ActionTitle = r.Get<string>("title"), LeadCount = (int)r.Get<long>("lead_count") }));
            return counts;
        }

        /// <summary>
        /// The articles of the site that are associated with the vendor, by article type.
        /// </summary>
        public VendorArticleCountCollection GetVendorArticleSummary(int vendorId, int siteId)
        {
            // Each association row is loaded through ArticleService.GetArticle, one call per
            // article, and grouped by TypeId in memory.
            ArticleService articleService = new ArticleService();
            VendorArticleCountCollection summary = new VendorArticleCountCollection();
            // LINQ GroupBy keeps the groups in the order their first article appears. Each group
            // keeps its articles in the query's order: association sort order, then title.
            foreach (IGrouping<int, Article> articles in DataAccess.Query(
                "SELECT c.content_id FROM content_to_content c JOIN article a ON a.article_id = c.content_id WHERE c.content_type_id = @article " +
                "AND c.associated_content_type_id = @vendor AND c.associated_content_id = @vendorId AND a.site_id = @siteId ORDER BY c.sort_order, a.article_title",
                new { article = (int)ContentType.Article, vendor = (int)ContentType.Vendor, vendorId, siteId },
                r => articleService.GetArticle(r.Get<int>("content_id"))).GroupBy(a => a.TypeId))
            {
                // The type name comes from one GetArticleType call per group.
                VendorArticleCounts counts = new VendorArticleCounts
                {
                    ArticleTypeId = articles.Key,
                    ArticleTypeName = articleService.GetArticleType(articles.Key).ArticleTypeName,
                    ArticleCount = articles.Count()
                };
                counts.Articles.AddRange(articles);
                summary.Add(counts);
            }

            return summary;
        }

        /// <summary>
        /// Everything that the tabs of the vendor show, read from the database.
        /// </summary>
        public VendorTabInformation GetVendorTabInformation(int vendorId, int siteId)
        {
            // A missing vendor stops the whole read with a VerticalPlatformException instead of
            // returning a partial object.
            Vendor vendor = this.GetVendor(vendorId);
            if (vendor == null)
            {
                throw new VerticalPlatformException("Vendor " + vendorId.ToString(CultureInfo.InvariantCulture) + " does not exist.");
            }

            LocationService locationService = new LocationService();
            LeadService leadService = new LeadService();
            // ProductSummary counts the vendor's products on the site in one pass. FILTER gives
            // separate counts for ranks below 0, 0, 1 and 2, plus the total and the enabled ones.
            // Each count is a bigint narrowed to int. A missing fixed URL becomes a new, empty
            // FixedUrl.
            VendorTabInformation information = new VendorTabInformation
            {
                Vendor = vendor,
                FixedUrl = new FixedUrlService().GetFixedUrl(ContentType.Vendor, vendorId) ?? new FixedUrl(),
                ProductSummary = DataAccess.QuerySingle(
                    "SELECT count(*) FILTER (WHERE p.rank < 0) AS minimized, count(*) FILTER (WHERE p.rank = 0) AS standard, count(*) FILTER (WHERE p.rank = 1) AS featured, " +
                    "count(*) FILTER (WHERE p.rank = 2) AS featured_plus, count(*) AS total, count(*) FILTER (WHERE p.enabled) AS live " +
                    "FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id WHERE pv.vendor_id = @vendorId AND p.site_id = @siteId",
                    new { vendorId, siteId },
                    r => new VendorProductCounts
                    {
                        MinimizedCount = (int)r.Get<long>("minimized"),
                        StandardCount = (int)r.Get<long>("standard"),
                        FeaturedCount = (int)r.Get<long>("featured"),
                        FeaturedPlusCount = (int)r.Get<long>("featured_plus"),
                        TotalCount = (int)r.Get<long>("total"),
                        LiveProductCount = (int)r.Get<long>("live")
                    })
            };
            // Admin users of the vendor on any site, mapped by UserService.ReadAdminUserToVendor.
            information.AdminUserToVendors.AddRange(DataAccess.Query(
                "SELECT admin_user_to_vendor_id, user_id, vendor_id, site_id, enabled FROM admin_user_to_vendor WHERE vendor_id = @vendorId ORDER BY admin_user_to_vendor_id",
                new { vendorId },
                UserService.ReadAdminUserToVendor));
            information.ContactInformationList.AddRange(new ContactService().GetContactInformationList(ContactEntityType.Vendor, vendorId));
            information.ParameterList.AddRange(this.GetVendorParametersByVendorId(vendorId));
            information.SpecificationList.AddRange(this.GetVendorSpecifications(vendorId));
            // Article associations whose associated content is the vendor, each wrapped in the
            // VendorToContentAssociation shape that SaveVendorAssociations takes back.
            information.ContentAssociationList.AddRange(new ContentService().GetContentToContentByContentTypesAssociatedContentId(ContentType.Article, ContentType.Vendor, vendorId)
                .Select(c => new VendorToContentAssociation { ContentToContent = c }));
            information.ModifiedLocations.AddRange(locationService.GetContentLocations(ContentType.Vendor, vendorId));
            // Currency locations are read straight from the table. The office set-ups below are
            // limited to the given site.
            information.ModifiedCurrencyLocations.AddRange(DataAccess.Query(
                "SELECT vendor_currency_location_id, vendor_id, location_type_id, location_id, currency_id, enabled FROM vendor_currency_location WHERE vendor_id = @vendorId " +
                "ORDER BY vendor_currency_location_id",
                new { vendorId },
                r => new VendorCurrencyLocation
                {
                    Id = r.Get<int>("vendor_currency_location_id"),
                    VendorId = r.Get<int>("vendor_id"),
                    LocationType = (LocationType)r.Get<int>("location_type_id"),
                    LocationId = r.Get<int>("location_id"),
                    CurrencyId = r.Get<int>("currency_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            information.ModifiedOfficeSetups.AddRange(DataAccess.Query(
                "SELECT vendor_office_setup_id, vendor_id, site_id, action_id, description, enabled FROM vendor_office_setup WHERE vendor_id = @vendorId AND site_id = @siteId " +
                "ORDER BY vendor_office_setup_id",
                new { vendorId, siteId },
                ReadVendorOfficeSetup));
            // For each settings template, the nested parts are read one query at a time, in the
            // shape that SaveVendorSettingsTemplateInformationList writes back.
            foreach (VendorSettingsTemplate template in this.GetVendorSettingsTemplateByVendorIdList(vendorId))
            {
                // has_enabled_actions is read with a query of its own because
                // ReadVendorSettingsTemplate does not map it.
                VendorSettingsTemplateInformation templateInformation = new VendorSettingsTemplateInformation
                {
                    VendorSettingsTemplate = template,
                    HasEnabledActions = (bool)DataAccess.ExecuteScalar("SELECT has_enabled_actions FROM vendor_settings_template WHERE vendor_settings_template_id = @Id", new { template.Id })
                };
                templateInformation.ModifiedCategories.AddRange(DataAccess.Query(
                    "SELECT vendor_settings_template_category_id, vendor_settings_template_id, category_id, enabled FROM vendor_settings_template_category " +
                    "WHERE vendor_settings_template_id = @Id ORDER BY vendor_settings_template_category_id",
                    new { template.Id },
                    r => new VendorSettingsTemplateCategory
                    {
                        Id = r.Get<int>("vendor_settings_template_category_id"),
                        VendorSettingsTemplateId = r.Get<int>("vendor_settings_template_id"),
                        CategoryId = r.Get<int>("category_id"),
                        Enabled = r.Get<bool>("enabled")
                    }));
                templateInformation.ModifiedLocations.AddRange(locationService.GetContentLocations(ContentType.VendorSettingsTemplate, template.Id));
                // Each price group is wrapped with its own content locations, read by the group's
                // id.
                foreach (VendorSettingsTemplateCurrency currency in DataAccess.Query(
                    "SELECT vendor_settings_template_currency_id, vendor_settings_template_id, currency_id, currency_name FROM vendor_settings_template_currency " +
                    "WHERE vendor_settings_template_id = @Id ORDER BY vendor_settings_template_currency_id",
                    new { template.Id },
                    r => new VendorSettingsTemplateCurrency
                    {
                        Id = r.Get<int>("vendor_settings_template_currency_id"),
                        VendorSettingsTemplateId = r.Get<int>("vendor_settings_template_id"),
                        CurrencyId = r.Get<int>("currency_id"),
                        Name = r.Get<string>("currency_name")
                    }))
                {
                    VendorSettingsTemplateCurrencyLocation currencyLocation = new VendorSettingsTemplateCurrencyLocation { VendorSettingsTemplateCurrency = currency };
                    currencyLocation.UpdatedLocations.AddRange(locationService.GetContentLocations(ContentType.VendorCurrencyLocation, currency.Id));
                    templateInformation.ModifiedCurrencyLocations.Add(currencyLocation);
                }

                templateInformation.ModifiedActionContentInformationList.AddRange(leadService.GetActionContentInformation(siteId, ContentType.VendorSettingsTemplate, template.Id));
                // Read through GetLeadActionLocationInformation, which keeps the content
                // locations' stored ids; the public template reader zeroes them instead.
                templateInformation.VendorSettingsTemplateActionLocationInformation.AddRange(this.GetLeadActionLocationInformation(ContentType.VendorSettingsTemplate, template.Id));
                information.ModifiedVendorSettingsTemplateInformationList.Add(templateInformation);
            }

            // Only the child ids are kept, the same ids SaveChildVendorsList takes as a comma
            // separated list.
            information.ChildVendorList.AddRange(this.GetChildVendorsByParentVendorId(siteId, vendorId).Select(v => v.Id));
            return information;
        }

        /// <summary>
        /// Saves a vendor from Add Vendor: the vendor (enabled as enableVendor, its products too when asked), its parameters, its
        /// contact with its website's URL, its fixed URL, its specifications and its child vendors (ids, comma separated).
        /// </summary>
        public void SaveVendorInformation(Vendor vendor, VendorParameterCollection parameters, ContactInformation contactInformation, Url url, FixedUrl fixedUrl,
            SpecificationInformationCollection specifications, bool enableVendor, bool changeVendorAssociatedProducts, string childVendorIds, string removedChildVendorIds)
        {
            // Every step below commits together or not at all.
            using (TransactionScope scope = new TransactionScope())
            {
                // For an existing vendor, the stored row supplies parent, internal name and
                // description, replacing whatever the vendor object held for them. A new vendor
                // gets null for all three.
                Vendor original = vendor.Id > 0 ? this.GetVendor(vendor.Id) : null;
                vendor.ParentVendorId = original == null ? null : original.ParentVendorId;
                vendor.InternalName = original == null ? null : original.InternalName;
                vendor.Description = original == null ? null : original.Description;
                // Enabled is taken from enableVendor, not from the vendor object.
                vendor.Enabled = enableVendor;
                this.SaveVendor(vendor);
                this.SaveVendorParameters(vendor, parameters);
                // Only the first website, when there is one, gets the URL; a contact without
                // websites is saved without it.
                if (contactInformation.Websites.Count > 0)
                {
                    contactInformation.Websites[0].Url = url;
                }

                // The contact is bound to the vendor's id, which a new vendor has only after
                // SaveVendor above.
                contactInformation.Contact.ContactEntityId = vendor.Id;
                contactInformation.Contact.Enabled = true;
                new ContactService().SaveContactInformation(contactInformation);
                fixedUrl.ContentId = vendor.Id;
                this.SaveVendorFixedUrl(vendor, fixedUrl);
                SpecificationCollection specificationCollection = new SpecificationCollection();
                // The specification information list is flattened to its Specification objects for
                // the list replace in SaveVendorSpecifications.
                specificationCollection.AddRange(specifications.Select(s => s.Specification));
                this.SaveVendorSpecifications(vendor, specificationCollection);
                // The products and their category links follow the vendor's new enabled flag only
                // when changeVendorAssociatedProducts is true.
                if (changeVendorAssociatedProducts)
                {
                    this.UpdateProductCategoryEnabledStatusByVendorEnabledStatus(vendor.Id, vendor.Enabled, null, null);
                }

                this.SaveChildVendorsList(vendor.Id, childVendorIds, removedChildVendorIds);
                scope.Complete();
            }
        }

        /// <summary>
        /// The currency that a new vendor's prices are in (currency.is_default), or null.
        /// </summary>
        public Currency GetDefaultCurrency()
        {
            // is_default may be true on several rows; ORDER BY currency_id LIMIT 1 picks the
            // lowest id among them.
            return DataAccess.QuerySingle(CurrencyColumns + " WHERE is_default ORDER BY currency_id LIMIT 1", null, ReadCurrency);
        }

        /// <summary>
        /// Reads the vendor's own specification rows. ContentType is set to Vendor in code rather
        /// than read from a column.
        /// </summary>
        private SpecificationCollection GetVendorSpecifications(int vendorId)
        {
            SpecificationCollection specifications = new SpecificationCollection();
            specifications.AddRange(DataAccess.Query(
                "SELECT vendor_specification_id, vendor_id, specification_type_id, specification_value, display_options, enabled FROM vendor_specification " +
                "WHERE vendor_id = @vendorId ORDER BY vendor_specification_id",
                new { vendorId },
                r => new Specification
                {
                    Id = r.Get<int>("vendor_specification_id"),
                    ContentType = ContentType.Vendor,
                    ContentId = r.Get<int>("vendor_id"),
                    SpecificationTypeId = r.Get<int>("specification_type_id"),
                    SpecificationValue = r.Get<string>("specification_value"),
                    DisplayOptions = r.Get<int>("display_options"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return specifications;
        }

        /// <summary>
        /// The condition of a vendor's product summary status (@status): a rank, 5 all, 6 live.
        /// </summary>
        private const string ProductStatusCondition =
            "CASE @status WHEN 7 THEN p.rank < 0 WHEN 8 THEN p.rank = 0 WHEN 9 THEN p.rank = 1 WHEN 10 THEN p.rank = 2 WHEN 6 THEN p.enabled ELSE TRUE END";

        /// <summary>
        /// The vendor's products of the status: id, name, catalog number, URL name, URL, rank, enabled.
        /// </summary>
        private static List<object[]> ReadVendorProducts(int vendorId, ProductStatus status)
        {
            // Uses the same seven fixed columns and status test as ReadProducts, without
            // specification values: @status 3 keeps all products, and otherwise enabled must equal
            // (@status = 1).
            return DataAccess.Query(
                "SELECT p.product_id, p.product_name, p.catalog_number, p.url_name, p.url, p.rank, p.enabled FROM product p JOIN product_vendor pv ON pv.product_id = p.product_id " +
                "WHERE pv.vendor_id = @vendorId AND (@status = 3 OR p.enabled = (@status = 1)) ORDER BY p.product_name, p.product_id",
                new { vendorId, status = (int)status },
                r => new object[]
                {
                    r.Get<int>("product_id"),
                    r.Get<string>("product_name"),
                    r.Get<string>("catalog_number"),
                    r.Get<string>("url_name"),
                    r.Get<string>("url"),
                    r.Get<int>("rank"),
                    r.Get<bool>("enabled")
                });
        }

        private static Vendor ReadVendor(IDataRecord record)
        {
            // Needs every VendorColumns name. parent_vendor_id is read as int?, so a top-level
            // vendor gets null.
            return new Vendor
            {
                Id = record.Get<int>("vendor_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("vendor_name"),
                InternalName = record.Get<string>("internal_name"),
                Enabled = record.Get<bool>("enabled"),
                ParentVendorId = record.Get<int?>("parent_vendor_id"),
                Rank = record.Get<int>("rank"),
                HasImage = record.Get<bool>("has_image"),
                KeyWords = record.Get<string>("keywords"),
                Description = record.Get<string>("description")
            };
        }

        private static VendorOfficeSetup ReadVendorOfficeSetup(IDataRecord record)
        {
            // Shared by the single and the list reads of office set-ups.
            return new VendorOfficeSetup
            {
                Id = record.Get<int>("vendor_office_setup_id"),
                VendorId = record.Get<int>("vendor_id"),
                SiteId = record.Get<int>("site_id"),
                ActionId = record.Get<int>("action_id"),
                Description = record.Get<string>("description"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static VendorSettingsTemplate ReadVendorSettingsTemplate(IDataRecord record)
        {
            // has_enabled_actions is not mapped here, which is why GetVendorTabInformation reads
            // it separately.
            return new VendorSettingsTemplate
            {
                Id = record.Get<int>("vendor_settings_template_id"),
                VendorId = record.Get<int>("vendor_id"),
                Name = record.Get<string>("template_name"),
                SortOrder = record.Get<int>("sort_order"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion

        /// <summary>
        /// The vendor's links to its products (product_vendor).
        /// </summary>
        public ProductVendorCollection GetProductVendorsByVendorId(int vendorId)
        {
            ProductVendorCollection productVendors = new ProductVendorCollection();
            // SELECT * returns every column of product_vendor, but only the four named here are
            // read.
            productVendors.AddRange(DataAccess.Query(
                "SELECT * FROM product_vendor WHERE vendor_id = @vendorId ORDER BY product_id",
                new { vendorId },
                r => new ProductVendor { Id = r.Get<int>("product_vendor_id"), ProductId = r.Get<int>("product_id"), VendorId = r.Get<int>("vendor_id"), Enabled = r.Get<bool>("enabled") }));
            return productVendors;
        }

        #region Autocompletes and pickers

        /// <summary>
        /// The site's vendors whose names start with the text (any case), by name, at most as many as an autocomplete offers.
        /// </summary>
        public VendorCollection GetFilteredVendors(int siteId, string text)
        {
            // Passes no enabled or parent filter (both null) and caps the rows at
            // AutoCompleteCount.
            return this.GetVendorsBySiteIdLikeVendorName(siteId, text, null, AutoCompleteCount, null);
        }

        /// <summary>
        /// At most pageSize of the site's vendors whose names or internal names start with the text (any case), enabled or not
        /// (either for null), the parent vendors only (parentVendorOnly true), by name.
        /// </summary>
        public VendorCollection GetVendorsBySiteIdLikeVendorName(int siteId, string vendorName, bool? enabled, int pageSize, bool? parentVendorOnly)
        {
            VendorCollection vendors = new VendorCollection();
            // A null name becomes "", so the pattern is "%" and every vendor of the site matches.
            // @parentVendorOnly IS NOT TRUE holds for both false and null, so only true narrows
            // the list to vendors without a parent. Example: "ac" finds "Acme" and also a vendor
            // whose internal name is "ACX".
            vendors.AddRange(DataAccess.Query(
                PickerVendorColumns + " WHERE site_id = @siteId AND (vendor_name ILIKE @vendorName || '%' OR internal_name ILIKE @vendorName || '%') " +
                "AND (@enabled::boolean IS NULL OR enabled = @enabled) AND (@parentVendorOnly::boolean IS NOT TRUE OR parent_vendor_id IS NULL) " +
                "ORDER BY vendor_name, vendor_id LIMIT @pageSize",
                new { siteId, vendorName = vendorName ?? string.Empty, enabled, pageSize, parentVendorOnly },
                ReadPickerVendor));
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
            // PickerProducts holds the filters; the name test and LIMIT are added here, and a null
            // name matches every product. excludeParent and excludeParentChild default to false
            // because they enter NOT (@flag AND EXISTS ...). With NULL, a product whose EXISTS is
            // true would give NOT NULL, which drops it, so null would act like true.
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
        /// At most pageSize of the site's compression groups whose names start with the text (any case), by name.
        /// </summary>
        public ProductCompressionGroupCollection GetProductCompressionGroups(string groupName, int siteId, int pageSize)
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            // A prefix match on group_name. A null name matches every group of the site, up to
            // pageSize.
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
            // A prefix match on the type name. TotalCount becomes the number of rows read, at most
            // pageSize.
            return SpecificationTypes(
                SpecificationTypeColumns + " WHERE site_id = @siteId AND spec_type ILIKE @specificationType || '%' ORDER BY spec_type LIMIT @pageSize",
                new { siteId, specificationType = specificationType ?? string.Empty, pageSize });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's specification types by name, with the count of all.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypes(int siteId, int pageIndex, int pageSize)
        {
            // A null search text turns the name filter off.
            return this.GetSpecificationTypesBySiteIdPageIndexPageSize(siteId, pageIndex, pageSize, null);
        }

        /// <summary>
        /// The specification types of the category (category_specification_type) in its order, enabled or not (either for null).
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypesByCategoryId(int categoryId, bool? enabled)
        {
            // s.* returns every specification_type column, which ReadSpecificationType needs. The
            // rows follow the category link's sort order, then the name.
            return SpecificationTypes(
                "SELECT s.* FROM specification_type s " +
                "JOIN category_specification_type c ON c.specification_type_id = s.specification_type_id WHERE c.category_id = @categoryId " +
                "AND (@enabled::boolean IS NULL OR c.enabled = @enabled) ORDER BY c.sort_order, s.spec_type",
                new { categoryId, enabled });
        }


        /// <summary>
        /// Saves the multimedia item's order; true when the item was there.
        /// </summary>
        public bool SaveProductMultimediaItem(ProductMultimediaItem item)
        {
            // Changes only sort_order. The result is true when the UPDATE touched a row.
            return DataAccess.Execute(
                "UPDATE product_multimedia_item SET sort_order = @SortOrder WHERE product_multimedia_item_id = @Id", new { item.Id, item.SortOrder }) > 0;
        }

        /// <summary>
        /// Suggestions that a vendor autocomplete offers (AjaxService.GetVendors).
        /// </summary>
        private const int AutoCompleteCount = 10;

        /// <summary>
        /// The narrower vendor column list used by the pickers and read by ReadPickerVendor.
        /// </summary>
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
            // Fills id, site, name, internal name and enabled.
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

        #region Products

        /// <summary>
        /// Every column ReadFullProduct reads. GetProducts, GetOrphanedProductsBySiteId and
        /// GetProductToProductInformationByProductId replace " FROM product p" to add columns, so
        /// that text must appear exactly once, spelled exactly so.
        /// </summary>
        private const string ProductColumns = "SELECT p.product_id, p.site_id, p.product_name, p.enabled, p.catalog_number, p.rank, p.default_rank, p.search_rank, " +
            "p.default_search_rank, p.business_value, p.hidden, p.product_type_id, p.status_id, p.show_in_matrix, p.show_detail_page, p.ignore_in_rapid, p.has_image FROM product p";

        /// <summary>
        /// Read by ReadProductVendor. GetAdminProductVendorInformationByProductId inserts vendor
        /// columns before its " FROM".
        /// </summary>
        private const string ProductVendorColumns = "SELECT pv.product_vendor_id, pv.product_id, pv.vendor_id, pv.is_manufacturer, pv.is_seller, pv.show_get_quote, " +
            "pv.lead_enabled, pv.enabled FROM product_vendor pv";

        /// <summary>
        /// The specification and type columns that follow an id and a content id.
        /// ReadSpecificationInformation reads them; s.enabled is renamed specification_enabled so
        /// st.enabled keeps the bare name that ReadSpecificationType reads.
        /// </summary>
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
        /// name and catalog number containing the texts; the pickers' enabled, status and leaving out parent products or their products),
        /// sorted by the query's column and order (none: by name), with the count of all in TotalCount.
        /// </summary>
        public ProductCollection GetProducts(ProductListQueryParameter query)
        {
            string sortColumn;
            // A null SortColumn sorts by name, a known key (in any case) maps to its column, and
            // an unknown key sorts by id. Only the dictionary's values ever reach the ORDER BY
            // text.
            if (query.SortColumn == null)
            {
                sortColumn = "p.product_name";
            }
            else if (!ProductSortColumns.TryGetValue(query.SortColumn, out sortColumn))
            {
                sortColumn = "p.product_id";
            }

            // "desc" in any case sorts descending; anything else sorts ascending.
            string direction = string.Equals(query.SortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            ProductCollection products = new ProductCollection { TotalCount = 0 };
            int totalCount;
            // Each filter is skipped when its value is NULL. The name and catalog number filters
            // are contains matches: "pump" finds "Sump Pump 200". StartIndex 21 and EndIndex 40
            // give skip 20 and take 20. p.product_id after the sort column keeps equal values in a
            // fixed order, so pages stay consistent.
            products.AddRange(DataAccess.QueryPage(
                ProductColumns.Replace(" FROM product p", ", count(*) OVER () AS total_count FROM product p") + " WHERE p.site_id = @SiteId " +
                "AND (@ProductId::integer IS NULL OR p.product_id = @ProductId) " +
                "AND (@CategoryId::integer IS NULL OR EXISTS (SELECT 1 FROM product_to_category pc WHERE pc.product_id = p.product_id AND pc.category_id = @CategoryId)) " +
                "AND (@VendorId::integer IS NULL OR EXISTS (SELECT 1 FROM product_vendor pv WHERE pv.product_id = p.product_id AND pv.vendor_id = @VendorId)) " +
                "AND (@ProductName::text IS NULL OR p.product_name ILIKE '%' || @ProductName || '%') " +
                "AND (@CatalogNumber::text IS NULL OR p.catalog_number ILIKE '%' || @CatalogNumber || '%') " +
                "AND (@Enabled::boolean IS NULL OR p.enabled = @Enabled) AND (@status::integer IS NULL OR p.status_id = @status) " +
                "AND NOT (@ExcludeParentProducts AND EXISTS (SELECT 1 FROM product_to_product pp WHERE pp.parent_product_id = p.product_id)) " +
                "AND NOT (@ExcludeParentChildProducts AND EXISTS (SELECT 1 FROM product_to_product pp WHERE pp.product_id = p.product_id)) " +
                "ORDER BY " + sortColumn + " " + direction + ", p.product_id OFFSET @skip LIMIT @take",
                new
                {
                    query.SiteId,
                    query.ProductId,
                    query.CategoryId,
                    query.VendorId,
                    query.ProductName,
                    query.CatalogNumber,
                    query.Enabled,
                    status = (int?)query.Status,
                    query.ExcludeParentProducts,
                    query.ExcludeParentChildProducts,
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
            // One args object feeds both statements; ProductType and Status go in as their int
            // values.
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
            // A positive Id updates the row, sets content_modified and stamps modified with the
            // current UTC time; site_id does not change.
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
                // Otherwise the product is inserted with content_modified TRUE, and Id takes the
                // new key.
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
            // Only links flagged is_manufacturer, for all the given products, ordered by product
            // id.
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
            // Keyed by vendor id; an id with no vendor is simply absent from the dictionary.
            return DataAccess.Query(
                VendorColumns + " WHERE v.vendor_id = ANY (@vendorIds)",
                new { vendorIds = Ids(vendorIds) },
                ReadVendor).ToDictionary(v => v.Id);
        }

        /// <summary>
        /// The products' (ids separated by commas) values of the site's specification type of that name, by product id.
        /// </summary>
        public Dictionary<int, Specification> GetSpecificationsBySpecificationType(string productIds, string specificationType, int siteId)
        {
            // Matches the type by name, ignoring case, within the site, and keys the result by
            // product id. A product without a value of that type has no entry. ToDictionary throws
            // when a product id repeats.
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

        /// <summary>
        /// Returns a product's parameters ordered by parameter type id.
        /// </summary>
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
            // The Replace adds the vendor's site, names and enabled flag to the link columns.
            // v.enabled is renamed vendor_enabled so it does not collide with pv.enabled, which
            // ReadProductVendor reads. is_manufacturer DESC puts the manufacturer first.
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
            // Prices are read with one query per vendor link, and each price's locations with one
            // query per price.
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
        /// The specifications of a product, a model or a vendor (contentType Product, Model or Vendor), each with its type, in their sort order.
        /// </summary>
        public SpecificationInformationCollection GetSpecificationInformation(ContentType contentType, int contentId)
        {
            // Vendors take a separate path: their specifications come from vendor_specification,
            // and each type is fetched with its own GetSpecificationType call.
            if (contentType == ContentType.Vendor)
            {
                SpecificationInformationCollection vendorSpecifications = new SpecificationInformationCollection();
                vendorSpecifications.AddRange(this.GetVendorSpecifications(contentId).Select(s => new SpecificationInformation { Specification = s, SpecificationType = this.GetSpecificationType(s.SpecificationTypeId) }));
                return vendorSpecifications;
            }

            // Model reads model_specification, and any other content type reads
            // product_specification. The key and owner columns are aliased specification_id and
            // content_id, so ReadSpecificationInformation reads both tables alike. The table and
            // column names come only from these fixed literals.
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
            // Returns models by display order, with id breaking ties. Each model's specifications
            // follow, with one query per model.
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
            // The Replace adds the link columns to ProductColumns. The link's enabled is renamed
            // link_enabled, so ReadFullProduct reads the product's own enabled flag. The rows are
            // the children whose parent is productId.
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
            // The reverse direction of GetProductToProductInformationByProductId: the links where
            // this product is the child, ordered by parent id.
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
            // Joins each product URL to its url row; url_type_id becomes a UrlType.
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
            // Locations are read with one query per product URL.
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
            // Returns search options in key order; Locked comes straight from the column.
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
            // Ordered by start date, with the key breaking ties; in PostgreSQL an ascending order
            // puts null start dates last. new_rank and the two dates stay null when the column is
            // null.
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
            // Joins through the product_vendor links flagged is_manufacturer. QuerySingle gives
            // null when the product has no such link.
            return DataAccess.QuerySingle(
                VendorColumns + " JOIN product_vendor pv ON pv.vendor_id = v.vendor_id " +
                "WHERE pv.product_id = @productId AND pv.is_manufacturer",
                new { productId },
                ReadVendor);
        }

        /// <summary>
        /// The product's link to the vendor, or null.
        /// </summary>
        public ProductVendor GetProductVendor(int productId, int vendorId)
        {
            // Looks up the (product, vendor) pair; the result is null when the two are not linked.
            return DataAccess.QuerySingle(ProductVendorColumns + " WHERE pv.product_id = @productId AND pv.vendor_id = @vendorId", new { productId, vendorId }, ReadProductVendor);
        }

        /// <summary>
        /// The content's lead action locations.
        /// </summary>
        public ContentLeadActionLocationCollection GetLeadActionLocationCollectionByContentTypeContentId(ContentType contentType, int contentId)
        {
            ContentLeadActionLocationCollection locations = new ContentLeadActionLocationCollection();
            // flag1 to flag4 are read as 64-bit values into Flag1 to Flag4.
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
            // Compares two equalities: a service in a service category, or a non-service in a
            // non-service category, gives true; a mixed pair gives false.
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
            // All the steps below commit together when Complete is reached; an exception before
            // that point rolls the whole save back.
            using (TransactionScope scope = new TransactionScope())
            {
                // Captured before SaveProduct gives a new product its id, so "existing" still
                // tells whether the product was new.
                bool existing = product.Id > 0;
                this.SaveProduct(product);
                // From here on, productId is the saved key, new or old, and every part below is
                // stored under it.
                int productId = product.Id;
                // The first vendor flagged IsManufacturer becomes product.manufacturer_id; with
                // none, the column is set to NULL.
                ProductVendorInformation manufacturer = information.ProductVendorList.FirstOrDefault(v => v.ProductVendor.IsManufacturer);
                DataAccess.Execute(
                    "UPDATE product SET manufacturer_id = @manufacturerId WHERE product_id = @productId",
                    new { productId, manufacturerId = manufacturer == null ? (int?)null : manufacturer.ProductVendor.VendorId });

                // A new product's fixed URL is not saved here, and an existing product's is saved
                // only when a non-empty URL is given.
                if (existing && fixedUrl != null && !string.IsNullOrEmpty(fixedUrl.Url))
                {
                    fixedUrl.SiteId = product.SiteId;
                    fixedUrl.ContentType = ContentType.Product;
                    fixedUrl.ContentId = productId;
                    fixedUrl.Enabled = true;
                    new FixedUrlService().SaveFixedUrl(fixedUrl);
                }

                // Each helper replaces one part: the rows that the list lacks are deleted, and the
                // rest are inserted or updated.
                SaveProductParameters(productId, information.ProductParameterList);
                SaveProductCategories(productId, information.ProductCategoryInformationList);
                SaveProductVendors(productId, product.SiteId, information.ProductVendorList, locationService);
                // false selects the product_specification table in SaveSpecifications.
                SaveSpecifications(false, productId, information.CurrentSpecificationInformation);
                SaveModels(productId, information.ModelInformationList);
                SaveRelatedProducts(productId, information.ProductToProductList);
                SaveProductUrls(productId, product.SiteId, information.ProductUrlInformationList, locationService);
                SaveProductSearchOptions(productId, information.SearchOptions);
                SaveProductDisplayStatuses(productId, information.ProductDisplayStatusList);
                SaveProductAssociations(productId, information);

                // Metadata is optional. When present it is saved first, so that its id can be put
                // on every metadata page before CategoryService saves them.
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

                // Locations without a site get the product's site before saving.
                SetSite(information.ModifiedLocations, product.SiteId);
                locationService.SaveContentLocations(ContentType.Product, productId, information.ModifiedLocations, information.DeletedLocations);
                SaveActionContents(productId, information);
                SaveActionUrls(productId, product.SiteId, information.ContentActionUrlInformationList, locationService);
                SaveLeadActionLocations(ContentType.Product, productId, product.SiteId, information.LeadActionLocationInformation, locationService);
                scope.Complete();
            }
        }

        /// <summary>
        /// Keyed by parameter type: stored types not in the list are deleted (all of them for an
        /// empty list), and each listed type is upserted, so two entries of one type leave the
        /// later value.
        /// </summary>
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

        /// <summary>
        /// Keyed by category id: links to categories not in the list are deleted, and each listed
        /// category is upserted with its enabled flag.
        /// </summary>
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
            // Removed vendors go first: the content locations of their prices, then the links
            // themselves. Links are keyed by vendor id.
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @priceType AND content_id IN (SELECT pvp.product_vendor_price_id FROM product_vendor_price pvp " +
                "JOIN product_vendor pv ON pv.product_vendor_id = pvp.product_vendor_id WHERE pv.product_id = @productId AND NOT (pv.vendor_id = ANY (@vendorIds)));" +
                "DELETE FROM product_vendor WHERE product_id = @productId AND NOT (vendor_id = ANY (@vendorIds))",
                new { productId, priceType = (int)ContentType.ProductVendorPrice, vendorIds = vendors.Select(v => v.ProductVendor.VendorId).ToArray() });
            foreach (ProductVendorInformation vendor in vendors)
            {
                ProductVendor link = vendor.ProductVendor;
                link.ProductId = productId;
                // Upserts on (product_id, vendor_id): an existing link takes every flag from the
                // list, and a new one is inserted. Either way Id becomes the link's key, which the
                // prices below need.
                link.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO product_vendor (product_id, vendor_id, is_manufacturer, is_seller, show_get_quote, lead_enabled, enabled) " +
                    "VALUES (@ProductId, @VendorId, @IsManufacturer, @IsSeller, @ShowGetQuote, @LeadEnabled, @Enabled) ON CONFLICT (product_id, vendor_id) DO UPDATE SET " +
                    "is_manufacturer = EXCLUDED.is_manufacturer, is_seller = EXCLUDED.is_seller, show_get_quote = EXCLUDED.show_get_quote, " +
                    "lead_enabled = EXCLUDED.lead_enabled, enabled = EXCLUDED.enabled RETURNING product_vendor_id",
                    new { link.ProductId, link.VendorId, link.IsManufacturer, link.IsSeller, link.ShowGetQuote, link.LeadEnabled, link.Enabled });
                // Deletes this link's prices that are not among the list's positive ids, their
                // content locations first.
                int[] keep = vendor.PriceInformations.Select(p => p.Price.Id).Where(id => id > 0).ToArray();
                DataAccess.Execute(
                    "DELETE FROM content_location WHERE content_type_id = @priceType AND content_id IN (SELECT product_vendor_price_id FROM product_vendor_price " +
                    "WHERE product_vendor_id = @id AND NOT (product_vendor_price_id = ANY (@keep)));" +
                    "DELETE FROM product_vendor_price WHERE product_vendor_id = @id AND NOT (product_vendor_price_id = ANY (@keep))",
                    new { id = link.Id, keep, priceType = (int)ContentType.ProductVendorPrice });
                foreach (ProductVendorPriceInformation price in vendor.PriceInformations)
                {
                    // Saving moves a price to this link's id, even if it belonged to another link.
                    // An Id of 0 or below inserts.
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

                    // The link id and the site are set before the price's locations are saved
                    // under the price's id.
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
            // Only two table and column pairs are possible, both fixed here from the flag.
            string table = model ? "model_specification" : "product_specification";
            string owner = model ? "model_id" : "product_id";
            // Keyed by specification type: types not in the list are deleted, and an empty list
            // deletes them all.
            DataAccess.Execute(
                "DELETE FROM " + table + " WHERE " + owner + " = @contentId AND NOT (specification_type_id = ANY (@types))",
                new { contentId, types = specifications.Select(s => s.Specification.SpecificationTypeId).ToArray() });
            foreach (SpecificationInformation information in specifications)
            {
                Specification specification = information.Specification;
                specification.ContentId = contentId;
                // The RETURNING column is the table name plus "_id", so product_specification_id
                // or model_specification_id. Each entry upserts on (owner, type).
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
            // Deletes the product's models that are not among the list's positive ids.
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

                // A model's specifications are saved after the model, so a new model already has
                // its id.
                SaveSpecifications(true, model.Id, information.SpecificationsInformation);
            }
        }

        private static void SaveRelatedProducts(int productId, ProductToProductInformationCollection products)
        {
            // Keyed by child product id: children of this parent that are not in the list are
            // unlinked.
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
            // Only entries that have a product URL link with a positive id are kept; entries
            // without a link are new.
            int[] keep = urls.Where(u => u.ProductUrl != null).Select(u => u.ProductUrl.Id).Where(id => id > 0).ToArray();
            // Deletes the removed links' content locations first. The CTE then deletes the removed
            // links and passes their url ids on, so the url rows they pointed at go in the same
            // statement.
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @urlType AND content_id IN (SELECT product_url_id FROM product_url WHERE product_id = @productId " +
                "AND NOT (product_url_id = ANY (@keep)));" +
                "WITH deleted AS (DELETE FROM product_url WHERE product_id = @productId AND NOT (product_url_id = ANY (@keep)) RETURNING url_id) " +
                "DELETE FROM url WHERE url_id IN (SELECT url_id FROM deleted)",
                new { productId, keep, urlType = (int)ContentType.ProductUrl });
            UrlService urlService = new UrlService();
            foreach (ProductUrlInformation information in urls)
            {
                // The url row is saved first, so link.UrlId can take its id.
                urlService.SaveUrl(information.Url);
                // An entry without a link gets a new, enabled one, stored back on the entry so the
                // caller sees its id.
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
            // Keyed by search option id: options not in the list are removed.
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
            // Deletes the display statuses that are not among the list's positive ids; entries
            // with ids of 0 or below are inserted.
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
            // The replace covers articles associated with the product, and the product's own
            // associations to page contents and coupons. Stored associations of other kinds are
            // not deleted here. Settings of removed associations are deleted before the
            // associations themselves.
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
                // The key is taken before saving because the settings are stored by the id the
                // association arrived with, which for a new one is a negative placeholder.
                int settingsKey = association.Id;
                // A new association may leave either side's id at 0; whichever side is a product
                // gets this product's id.
                if (association.ContentType == ContentType.Product && association.ContentId == 0)
                {
                    association.ContentId = productId;
                }

                if (association.AssociatedContentType == ContentType.Product && association.AssociatedContentId == 0)
                {
                    association.AssociatedContentId = productId;
                }

                // Negative placeholder ids become 0, the id of a new row.
                if (association.Id < 0)
                {
                    association.Id = 0;
                }

                contentService.SaveContentToContent(association);
                ContentToContentSettingCollection settings;
                // Settings found under the old key are saved against the association's real id and
                // then re-keyed. Example: an association that arrives as -3 and is saved as 57 has
                // its settings saved with ContentToContentId 57 and moved from key -3 to key 57.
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
            // DeleteActionContent empties the list, so every action content of the product is
            // deleted. Otherwise only entries that have an ActionContent take part.
            List<ActionContent> actionContents = information.DeleteActionContent ? new List<ActionContent>() :
                information.ProductActionContentInformationCollection.Where(a => a.ActionContent != null).Select(a => a.ActionContent).ToList();
            // Keyed by action id: the product's action contents for actions not in the list are
            // deleted.
            DataAccess.Execute(
                "DELETE FROM action_content WHERE content_type_id = @product AND content_id = @productId AND NOT (action_id = ANY (@actionIds))",
                new { productId, product = (int)ContentType.Product, actionIds = actionContents.Select(a => a.ActionId).ToArray() });
            foreach (ActionContent actionContent in actionContents)
            {
                actionContent.ContentType = ContentType.Product;
                actionContent.ContentId = productId;
                var args = new { actionContent.ActionId, contentType = (int)ContentType.Product, productId, actionContent.Enabled, actionContent.DefaultAction, actionContent.SortOrder };
                // Tries the UPDATE first and inserts only when no row was touched for this action
                // and product, so each (action, content) pair holds one row.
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

            // Reset so that the next save of the same object does not delete everything again.
            information.DeleteActionContent = false;
        }

        private static void SaveActionUrls(int productId, int siteId, ContentActionUrlInformationCollection actions, LocationService locationService)
        {
            // Kept ids are gathered across every action's URLs; a URL with an id of 0 or below is
            // new.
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
                    // Each URL is bound to its action and the product, and enabled, before
                    // LeadService saves it. Its locations are then saved under the id that save
                    // leaves.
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

        /// <summary>
        /// Saves the content's lead action locations (those no longer in the list are deleted), each with its locations as they are listed.
        /// </summary>
        private static void SaveLeadActionLocations(ContentType contentType, int contentId, int siteId, ContentLeadActionLocationInformationCollection locations, LocationService locationService)
        {
            // Only positive ids count as kept.
            int[] keep = locations.Select(l => l.ContentLeadActionLocation.Id).Where(id => id > 0).ToArray();
            // Deletes the content locations of all the content's lead action locations, kept ones
            // included, because the loop below writes them back in full. The removed lead action
            // locations are deleted afterwards.
            DataAccess.Execute(
                "DELETE FROM content_location WHERE content_type_id = @locationType AND content_id IN (SELECT content_lead_action_location_id FROM " +
                "content_lead_action_location WHERE content_type_id = @contentType AND content_id = @contentId);" +
                "DELETE FROM content_lead_action_location WHERE content_type_id = @contentType AND content_id = @contentId AND NOT (content_lead_action_location_id = ANY (@keep))",
                new { contentId, keep, contentType = (int)contentType, locationType = (int)ContentType.ContentLeadActionLocation });
            foreach (ContentLeadActionLocationInformation information in locations)
            {
                ContentLeadActionLocation location = information.ContentLeadActionLocation;
                location.ContentType = contentType;
                location.ContentId = contentId;
                var args = new { location.Id, contentType = (int)contentType, contentId, location.ActionId, location.Flag1, location.Flag2, location.Flag3, location.Flag4 };
                if (location.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE content_lead_action_location SET action_id = @ActionId, flag1 = @Flag1, " +
                        "flag2 = @Flag2, flag3 = @Flag3, flag4 = @Flag4 WHERE content_lead_action_location_id = @Id",
                        args);
                }
                else
                {
                    location.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO content_lead_action_location (content_type_id, content_id, action_id, flag1, flag2, flag3, flag4) " +
                        "VALUES (@contentType, @contentId, @ActionId, @Flag1, @Flag2, @Flag3, @Flag4) RETURNING content_lead_action_location_id",
                        args);
                }

                // Because all stored locations were just deleted, every listed location is reset
                // to Id 0 and saved as new, with no list of deletions.
                foreach (ContentLocation contentLocation in information.ContentLocations)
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
            // Locations that already have a site keep it.
            foreach (ContentLocation location in locations.Where(l => l.SiteId == 0))
            {
                location.SiteId = siteId;
            }
        }

        /// <summary>
        /// Every comma separated id list in this class goes through this method to become the int
        /// array that ANY (...) takes.
        /// </summary>
        private static int[] Ids(string ids)
        {
            return StringHelper.GetIntegerListFromCommaSeparatedList(ids).ToArray();
        }

        private static Product ReadFullProduct(IDataRecord record)
        {
            // Starts from ReadProduct's four columns and then reads the rest of ProductColumns, so
            // any query paired with it must select all of them.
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
            // Reads every column of ProductVendorColumns; the bare enabled is the link's own
            // pv.enabled.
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

        private static SpecificationInformation ReadSpecificationInformation(IDataRecord record)
        {
            // The type part reads the st columns under their bare names. The specification part
            // reads the aliased specification_id, content_id and specification_enabled.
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

        #region Specifications

        /// <summary>
        /// The site's specification types but those of the ids (separated by commas), by name.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypesNotHavingIds(string specificationTypeIds, int siteId)
        {
            // An empty id list makes NOT (id = ANY ('{}')) true for every row, so all the site's
            // types come back.
            return SpecificationTypes(
                SpecificationTypeColumns + " WHERE site_id = @siteId AND NOT (specification_type_id = ANY (@ids)) ORDER BY spec_type",
                new { siteId, ids = Ids(specificationTypeIds) });
        }

        /// <summary>
        /// The display options of the places a specification shows in, bits 1, 2, 4 and 8 in the order of the arguments: a product's
        /// SpecificationDisplayOption flags, a vendor's SpecificationDisplayOptions (vertical matrix, lead form, services list, vendor card).
        /// </summary>
        public int GetSpecificationDisplayOptions(bool showInVerticalMatrix, bool showInProductComparePage, bool showInProductDetail, bool showInHorizontalMatrix)
        {
            // Starts from None and ORs in one flag for each true argument. Example:
            // showInVerticalMatrix and showInProductDetail true give ShowInVerticalMatrix |
            // ShowInProductDetail, returned as an int.
            SpecificationDisplayOption options = SpecificationDisplayOption.None;
            options |= showInVerticalMatrix ? SpecificationDisplayOption.ShowInVerticalMatrix : SpecificationDisplayOption.None;
            options |= showInProductComparePage ? SpecificationDisplayOption.ShowInProductComparePage : SpecificationDisplayOption.None;
            options |= showInProductDetail ? SpecificationDisplayOption.ShowInProductDetail : SpecificationDisplayOption.None;
            options |= showInHorizontalMatrix ? SpecificationDisplayOption.ShowInHorizontalMatrix : SpecificationDisplayOption.None;
            return (int)options;
        }

        /// <summary>
        /// Deletes the specification of a product, a model or a vendor (one sequence of ids).
        /// </summary>
        public void DeleteSpecification(int specificationId)
        {
            // Runs three DELETEs with the same id, one per table; whichever table holds that id
            // loses the row.
            DataAccess.Execute(
                "DELETE FROM product_specification WHERE product_specification_id = @specificationId; DELETE FROM model_specification WHERE model_specification_id = @specificationId; " +
                "DELETE FROM vendor_specification WHERE vendor_specification_id = @specificationId",
                new { specificationId });
        }

        #endregion

        #region Product tabs and compression

        /// <summary>
        /// Read by ReadCompressionGroupToProduct.
        /// </summary>
        private const string CompressionGroupToProductColumns = "SELECT product_compression_group_to_product_id, product_compression_group_id, product_id, enabled " +
            "FROM product_compression_group_to_product";

        /// <summary>
        /// The vendor's enabled settings template (the first in its order) that is set for any of the categories (ids separated by
        /// commas), or null.
        /// </summary>
        public VendorSettingsTemplate GetVendorSettingsTemplate(string categoryIds, int vendorId)
        {
            // The template must be enabled and have at least one category among the ids.
            // sort_order and then id decide, and LIMIT 1 keeps one template.
            return DataAccess.QuerySingle(
                VendorSettingsTemplateColumns + " t WHERE t.vendor_id = @vendorId AND t.enabled AND EXISTS (SELECT 1 FROM vendor_settings_template_category c " +
                "WHERE c.vendor_settings_template_id = t.vendor_settings_template_id AND c.category_id = ANY (@categoryIds)) ORDER BY t.sort_order, t.vendor_settings_template_id LIMIT 1",
                new { vendorId, categoryIds = Ids(categoryIds) },
                ReadVendorSettingsTemplate);
        }

        /// <summary>
        /// The price groups of the vendor's settings template for the categories (ids separated by commas); none without a template.
        /// </summary>
        public VendorSettingsTemplateCurrencyCollection GetVendorSettingsTemplateCurrency(string categoryIds, int vendorId)
        {
            // Without a matching template the collection stays empty; otherwise it holds the
            // template's price groups by name.
            VendorSettingsTemplate template = this.GetVendorSettingsTemplate(categoryIds, vendorId);
            VendorSettingsTemplateCurrencyCollection currencies = new VendorSettingsTemplateCurrencyCollection();
            if (template != null)
            {
                currencies.AddRange(DataAccess.Query(
                    "SELECT vendor_settings_template_currency_id, vendor_settings_template_id, currency_id, currency_name FROM vendor_settings_template_currency " +
                    "WHERE vendor_settings_template_id = @id ORDER BY currency_name",
                    new { id = template.Id },
                    r => new VendorSettingsTemplateCurrency
                    {
                        Id = r.Get<int>("vendor_settings_template_currency_id"),
                        VendorSettingsTemplateId = r.Get<int>("vendor_settings_template_id"),
                        CurrencyId = r.Get<int>("currency_id"),
                        Name = r.Get<string>("currency_name")
                    }));
            }

            return currencies;
        }

        /// <summary>
        /// The lead action locations of the vendor settings template, each with its content locations.
        /// </summary>
        public ContentLeadActionLocationInformationCollection GetVendorSettingTemplateActionLocationInformationCollection(int vendorSettingsTemplateId)
        {
            // The content locations' ids are zeroed, the same Id 0 that SaveLeadActionLocations
            // gives them before inserting them again.
            ContentLeadActionLocationInformationCollection locations = this.GetLeadActionLocationInformation(ContentType.VendorSettingsTemplate, vendorSettingsTemplateId);
            foreach (ContentLocation contentLocation in locations.SelectMany(l => l.ContentLocations))
            {
                contentLocation.Id = 0;
            }

            return locations;
        }

        /// <summary>
        /// The content's lead action locations, each with its content locations.
        /// </summary>
        private ContentLeadActionLocationInformationCollection GetLeadActionLocationInformation(ContentType contentType, int contentId)
        {
            // One query reads the lead action locations, then one query per location reads its
            // content locations.
            ContentLeadActionLocationInformationCollection locations = new ContentLeadActionLocationInformationCollection();
            LocationService locationService = new LocationService();
            foreach (ContentLeadActionLocation location in this.GetLeadActionLocationCollectionByContentTypeContentId(contentType, contentId))
            {
                ContentLeadActionLocationInformation information = new ContentLeadActionLocationInformation { ContentLeadActionLocation = location };
                information.ContentLocations.AddRange(locationService.GetContentLocations(ContentType.ContentLeadActionLocation, location.Id));
                locations.Add(information);
            }

            return locations;
        }

        /// <summary>
        /// Whether the product's actions are all disabled: its ProductActionDisabled parameter is set to hide them.
        /// </summary>
        public bool IsAllActionsDisableProduct(int productId)
        {
            // parameter_value is text, so the DisplayStatus.Hide number is compared as its
            // invariant string.
            return (bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM product_parameter WHERE product_id = @productId AND parameter_type_id = @type AND parameter_value = @hide)",
                new { productId, type = (int)ParameterType.ProductActionDisabled, hide = ((int)DisplayStatus.Hide).ToString(CultureInfo.InvariantCulture) });
        }

        /// <summary>
        /// Marks the products (ids separated by commas) as changed (or not) for the search index and the public sites.
        /// </summary>
        public void UpdateProductContentModifiedStatus(string productIds, bool contentModified)
        {
            // One UPDATE covers all the ids; an empty list updates nothing.
            DataAccess.Execute("UPDATE product SET content_modified = @contentModified WHERE product_id = ANY (@productIds)", new { productIds = Ids(productIds), contentModified });
        }

        /// <summary>
        /// A new action URL of the clickthrough action for the product's tabs, with an id below those of the action's URLs there.
        /// </summary>
        public ActionUrl GetActionUrlForTabInfoModel(ContentActionUrlInformation contentActionUrlInformation, ContentType contentType)
        {
            // Placeholder ids count down below every id in the list. Example: ids 12, -1 and -3
            // give -4; an empty list, or only positive ids, give -1. DefaultIfEmpty keeps Min from
            // throwing on an empty list.
            int id = Math.Min(0, contentActionUrlInformation.ActionUrlInformationList.Select(a => a.ActionUrl.Id).DefaultIfEmpty(0).Min()) - 1;
            return new ActionUrl { Id = id, ActionId = contentActionUrlInformation.Action.Id, ContentTypeId = (int)contentType, Enabled = true };
        }

        /// <summary>
        /// A new URL for the product's URLs tab, with an id below those of the tab's URLs.
        /// </summary>
        public Url GetProductUrlForProductInfoModel(ProductUrlInformationCollection productUrlInformationList)
        {
            // The same rule for URLs, skipping entries without a Url object: ids 5 and -2 give -3.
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
            // Groups by type and value and keeps the values held by productCount distinct
            // products, so productCount must equal the number of distinct ids to mean "all".
            // Example: three products all with Material "Steel" give one row. The negated
            // row_number gives ids -1, -2 and so on, in type-name and value order. display_options
            // 7 and sort_order 0 are fixed, and content_type_id is the largest stored.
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
            // Types that have a value on any of the products, by name; an empty excluded list
            // excludes nothing.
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
            // Each distinct value once, in value order, with the smallest row id among its rows as
            // Id.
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
            // Orphaned means the product has no product_to_category row at all. productId 0 and a
            // null name turn their filters off. startIndex 1 and endIndex 25 give the first 25
            // products by id.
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
            // Every group of the site, unpaged, in the same order as the paged read.
            groups.AddRange(DataAccess.Query(CompressionGroupColumns + " WHERE site_id = @siteId ORDER BY sort_order, group_name", new { siteId }, ReadCompressionGroup));
            return groups;
        }

        /// <summary>
        /// The compression groups that the product is in.
        /// </summary>
        public ProductCompressionGroupCollection GetProductCompressionGroups(int productId)
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            // Groups reached through the product's link rows, enabled or not.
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
            // EXISTS returns a boolean, so the scalar unboxes straight to bool.
            return (bool)DataAccess.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM product_compression_group_to_product WHERE product_id = @productId)", new { productId });
        }

        /// <summary>
        /// Puts the product into its site's default compression group (when the site has one).
        /// </summary>
        public void AddDefaultCompressionGroupToProduct(int productId)
        {
            // Inserts one row per default group of the product's site, so a site with no default
            // group adds nothing. ON CONFLICT DO NOTHING leaves an existing link as it is.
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
            // A positive Id updates all three columns; anything else inserts, and Id takes the new
            // key.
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
            // A pageIndex below 1 is treated as 1. Example: pageIndex 2 and pageSize 50 give skip
            // 50. Null group or product ids turn those filters off, and only groups of the site
            // count.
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
            // Sort orders run from 1 to n in list order. An existing link takes its new place and
            // is enabled again, and links not in the list are left as they are.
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
            // Ordered by sort_order, with the key breaking ties.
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
            // Returns one item's settings in key order.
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
            // OrderBy is stable, so items of equal SortOrder keep their list order. Each item's
            // settings are read with one query per item.
            entries.AddRange(items.OrderBy(i => i.SortOrder).Select(i => new MultimediaEntry(i, this.GetProductMultimediaItemSettings(i.Id))));
            return entries;
        }

        /// <summary>
        /// Saves each entry's item (a new one gets its id) and settings.
        /// </summary>
        public void SaveMultimediaEntries(VerticalPlatform.Core.Collections.Collection<MultimediaEntry> entries)
        {
            // Items and settings commit together.
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (MultimediaEntry entry in entries)
                {
                    ProductMultimediaItem item = entry.MultimediaItem;
                    // A positive Id updates only sort_order. Otherwise the item is inserted for
                    // its product and takes its id, which its settings need.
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
                        // Settings upsert on (item, name), so the name decides which row an entry
                        // updates. A stored setting missing from the entry stays.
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

        #region Product uploads

        /// <summary>
        /// Fixed header texts for the upload templates' action columns; each getter returns the
        /// same literal every time.
        /// </summary>
        public string ProductActionHeaderPrefix
        {
            get { return "Product:"; }
        }

        public string ActionSortOrderHeader
        {
            get { return "Sort Order"; }
        }

        public string DefaultAction
        {
            get { return "Default"; }
        }

        public string ClickThroughUrlHeader
        {
            get { return "Url"; }
        }

        public string NewWindowHeader
        {
            get { return "New Window"; }
        }

        /// <summary>
        /// Writes a column's header (bold) in the first row.
        /// </summary>
        public void PopulateColumnHeader(IWorksheet worksheet, int columnIndex, string columnName)
        {
            // Writes to row 1 at the 1-based columnIndex, as XlsIO ranges count.
            worksheet.Range[1, columnIndex].Value = columnName;
            worksheet.Range[1, columnIndex].CellStyle.Font.Bold = true;
        }

        /// <summary>
        /// Writes the headers of a product template's columns (ProductUploadTemplateMandatoryFields); returns the index of the next column.
        /// </summary>
        public int PopulateProductColumnHeaders(IWorksheet worksheet)
        {
            // Headers start at column 1, one per name in ProductUploadTemplateMandatoryFields. Its
            // 23 names fill columns 1 to 23, so the method returns 24, where the caller's next
            // column goes.
            int columnIndex = 1;
            foreach (string columnName in ProductUploadTemplateMandatoryFields.Split(','))
            {
                this.PopulateColumnHeader(worksheet, columnIndex++, columnName);
            }

            return columnIndex;
        }

        /// <summary>
        /// The count of the vendor's products of that id (0 for an id that is not a number).
        /// </summary>
        public int GetProductsCountByVendorId(string productId, int vendorId)
        {
            int id;
            // A productId that is not an int skips the query and gives 0. Otherwise the result is
            // the number of links between that product and the vendor, which may be 0.
            return int.TryParse(productId, out id) ? Convert.ToInt32(DataAccess.ExecuteScalar(
                "SELECT count(*) FROM product_vendor WHERE product_id = @id AND vendor_id = @vendorId", new { id, vendorId }), CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// The compression groups of the ids (separated by commas), by title.
        /// </summary>
        public ProductCompressionGroupCollection GetProductCompressionGroups(string productCompressionGroupIds)
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();
            // Reads the groups whose ids are in the comma list, in title order.
            groups.AddRange(DataAccess.Query(
                CompressionGroupColumns + " WHERE product_compression_group_id = ANY (@ids) ORDER BY group_title", new { ids = Ids(productCompressionGroupIds) }, ReadCompressionGroup));
            return groups;
        }

        /// <summary>
        /// The specification types of any of the categories, each once, by name.
        /// </summary>
        public SpecificationTypeCollection GetSpecificationTypeByCategoryIdsList(int[] categoryIds)
        {
            // IN against the category links yields each type once, however many categories share
            // it.
            return SpecificationTypes(
                SpecificationTypeColumns + " WHERE specification_type_id IN (SELECT specification_type_id FROM category_specification_type WHERE category_id = ANY (@categoryIds)) " +
                "ORDER BY spec_type",
                new { categoryIds });
        }

        /// <summary>
        /// The specification type, or null (GetSpecificationType under the name that the uploaded specifications dialog calls).
        /// </summary>
        public SpecificationType GetSpecificationBySpecificationId(int specificationTypeId)
        {
            return this.GetSpecificationType(specificationTypeId);
        }

        /// <summary>
        /// The specifications of a staged product of an uploaded template (rapid_specification of item type 1, a product), by type name.
        /// </summary>
        public UploadedProductSpecificationCollection GetUploadedProductSpecificationByUploadedProductId(int uploadedProductId)
        {
            UploadedProductSpecificationCollection specifications = new UploadedProductSpecificationCollection();
            // The staged values are joined to their type's name and ordered by it.
            specifications.AddRange(DataAccess.Query(
                "SELECT rs.rapid_specification_id, rs.content_id, rs.specification_type_id, st.spec_type, rs.specification_value FROM rapid_specification rs " +
                "JOIN specification_type st ON st.specification_type_id = rs.specification_type_id WHERE rs.content_id = @uploadedProductId AND rs.item_type = 1 " +
                "ORDER BY st.spec_type",
                new { uploadedProductId },
                r => new UploadedProductSpecification
                {
                    Id = r.Get<int>("rapid_specification_id"),
                    UploadedProductId = r.Get<int>("content_id"),
                    SpecificationTypeId = r.Get<int>("specification_type_id"),
                    SpecificationType = r.Get<string>("spec_type"),
                    SpecificationValue = r.Get<string>("specification_value")
                }));
            return specifications;
        }

        /// <summary>
        /// Writes a product template of the products that the condition (on product p, with @contentId) selects among those of the
        /// download's status: a row a product with its values under the template's columns, then its values of the specification types.
        /// </summary>
        private string WriteProductTemplate(ExcelDownloadInformation downloadInformation, string condition, List<SpecificationType> specificationTypes)
        {
            // The 23 mandatory headers come first, then one "Spec:" + type name header per
            // specification type, in list order.
            List<string> columns = ProductUploadTemplateMandatoryFields.Split(',').ToList();
            columns.AddRange(specificationTypes.Select(t => "Spec:" + t.SpecType));
            // Builds one row per selected product: its categories as a comma list by id, and one
            // vendor, the manufacturer link first and then the lowest link key. It adds one of its
            // parent links, its compression group titles as a comma list, and its start and end
            // dates from product parameters. Its specification values follow in the type list's
            // order, with "" where missing. The caller supplies the condition; @status 3 keeps all
            // products, and otherwise enabled must equal (@status = 1).
            List<object[]> rows = DataAccess.Query(
                "SELECT p.product_type_id, p.product_id, p.product_name, p.catalog_number, (SELECT string_agg(category_id::text, ',' ORDER BY category_id) " +
                "FROM product_to_category WHERE product_id = p.product_id) AS category_ids, v.vendor_id, v.vendor_name, pp.product_id AS parent_id, " +
                "pp.product_name AS parent_name, (SELECT string_agg(g.group_title, ',' ORDER BY g.group_title) FROM product_compression_group_to_product gp " +
                "JOIN product_compression_group g ON g.product_compression_group_id = gp.product_compression_group_id WHERE gp.product_id = p.product_id) AS groups, " +
                "p.enabled, p.hidden, p.has_image, p.show_in_matrix, p.show_detail_page, p.ignore_in_rapid, p.rank, p.search_rank, p.url, " +
                "(SELECT parameter_value FROM product_parameter WHERE product_id = p.product_id AND parameter_type_id = @startDate) AS start_date, " +
                "(SELECT parameter_value FROM product_parameter WHERE product_id = p.product_id AND parameter_type_id = @endDate) AS end_date, " +
                "ARRAY(SELECT coalesce((SELECT ps.specification_value FROM product_specification ps WHERE ps.product_id = p.product_id " +
                "AND ps.specification_type_id = t.id), '') FROM unnest(@specificationTypeIds::int[]) WITH ORDINALITY AS t (id, n) ORDER BY t.n) AS specification_values " +
                "FROM product p LEFT JOIN LATERAL (SELECT x.vendor_id, x.vendor_name FROM product_vendor pv JOIN vendor x ON x.vendor_id = pv.vendor_id " +
                "WHERE pv.product_id = p.product_id ORDER BY pv.is_manufacturer DESC, pv.product_vendor_id LIMIT 1) v ON TRUE LEFT JOIN LATERAL (SELECT x.product_id, " +
                "x.product_name FROM product_to_product tp JOIN product x ON x.product_id = tp.parent_product_id WHERE tp.product_id = p.product_id LIMIT 1) pp ON TRUE " +
                "WHERE " + condition + " AND (@status = 3 OR p.enabled = (@status = 1)) ORDER BY p.product_name, p.product_id",
                new
                {
                    contentId = downloadInformation.ContentId,
                    status = (int)downloadInformation.ProductStatus,
                    startDate = (int)ParameterType.ProductStartDate,
                    endDate = (int)ParameterType.ProductEndDate,
                    specificationTypeIds = specificationTypes.Select(t => t.Id).ToArray()
                },
                r => new object[]
                {
                    ((ProductType)r.Get<int>("product_type_id")).ToString(), r.Get<int>("product_id"), r.Get<string>("product_name"), r.Get<string>("catalog_number"),
                    r.Get<string>("category_ids"), r.Get<int?>("vendor_id"), r.Get<string>("vendor_name"), r.Get<int?>("parent_id"), r.Get<string>("parent_name"),
                    r.Get<string>("groups"), r.Get<bool>("enabled"), r.Get<bool>("hidden"), r.Get<bool>("has_image"), r.Get<bool>("show_in_matrix"),
                    r.Get<bool>("show_detail_page"), r.Get<bool>("ignore_in_rapid"), ((Rank)r.Get<int>("rank")).ToString(), r.Get<double>("search_rank"), r.Get<string>("url"),
                    r.Get<string>("start_date"), r.Get<string>("end_date"), null, null
                }.Concat(r.Get<string[]>("specification_values")).ToArray());
            // The 23 values of each row line up with the 23 headers. Product type and rank are
            // written as their enum names, and a product without a vendor or parent leaves those
            // cells empty. New Product Rank and New Search Rank get null, written as "".
            // Specification values follow from column 24.
            return WriteExcel(downloadInformation, "ProductBook", columns, rows);
        }

        #endregion
    }
}
