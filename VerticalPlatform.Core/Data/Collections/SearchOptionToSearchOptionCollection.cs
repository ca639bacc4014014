using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SearchOptionToSearchOption entities.
    /// </summary>
    public class SearchOptionToSearchOptionCollection : List<SearchOptionToSearchOption>
    {
    }
}
