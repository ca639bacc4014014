using System.Collections.Generic;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A list of Site entities.
    /// </summary>
    public class SiteCollection : List<Site>
    {
    }
}
