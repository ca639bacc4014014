using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Country entities.
    /// </summary>
    [Serializable]
    public class CountryCollection : EntityCollection<Country>
    {
    }
}
