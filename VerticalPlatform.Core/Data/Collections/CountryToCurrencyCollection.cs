using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of CountryToCurrency entities.
    /// </summary>
    public class CountryToCurrencyCollection : List<CountryToCurrency>
    {
    }
}
