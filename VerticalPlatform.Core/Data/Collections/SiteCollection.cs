using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Site entities.
    /// </summary>
    public class SiteCollection : List<Site>
    {
    }
}
