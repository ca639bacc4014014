using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Currency entities.
    /// </summary>
    public class CurrencyCollection : List<Currency>
    {
    }
}
