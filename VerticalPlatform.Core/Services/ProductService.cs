using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Products, vendors and their catalog; currencies and the countries that use them.
    /// </summary>
    public class ProductService
    {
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
        /// The vendor, or null.
        /// </summary>
        public Vendor GetVendor(int vendorId)
        {
            return DataAccess.QuerySingle(
                "SELECT vendor_id, vendor_name FROM vendor WHERE vendor_id = @vendorId",
                new { vendorId },
                r => new Vendor { Id = r.Get<int>("vendor_id"), Name = r.Get<string>("vendor_name") });
        }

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
    }
}
