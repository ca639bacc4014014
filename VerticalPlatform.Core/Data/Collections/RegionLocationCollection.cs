using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of RegionLocation entities.
    /// </summary>
    public class RegionLocationCollection : List<RegionLocation>
    {
    }
}
