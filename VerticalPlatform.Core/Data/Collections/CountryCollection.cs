using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Country entities.
    /// </summary>
    public class CountryCollection : List<Country>
    {
    }
}
