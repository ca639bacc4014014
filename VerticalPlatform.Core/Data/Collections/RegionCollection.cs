using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Region entities.
    /// </summary>
    [Serializable]
    public class RegionCollection : EntityCollection<Region>
    {
    }
}
