using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SiteType entities.
    /// </summary>
    public class SiteTypeCollection : List<SiteType>
    {
    }
}
