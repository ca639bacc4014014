/*
 * Holds one currency row as settable properties, with no logic.
 */
namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A currency (table currency).
    /// </summary>
    public class Currency
    {
        /// <summary>
        /// CountryToCurrency.CurrencyId refers to this id to link a currency to countries.
        /// </summary>
        public int Id { get; set; }

        public string Description { get; set; }

        public string LocalSymbol { get; set; }

        public string InternationalSymbol { get; set; }

        public bool Enabled { get; set; }
    }
}
