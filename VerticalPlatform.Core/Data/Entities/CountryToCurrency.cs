namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A currency of a country (table country_to_currency); Primary marks the country's main currency.
    /// </summary>
    public class CountryToCurrency
    {
        public int Id { get; set; }

        public int CountryId { get; set; }

        public int CurrencyId { get; set; }

        public bool Primary { get; set; }
    }
}
