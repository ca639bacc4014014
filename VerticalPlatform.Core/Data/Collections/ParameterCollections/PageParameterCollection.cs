using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities.Parameters;

namespace VerticalPlatform.Core.Data.Collections.ParameterCollections
{
    /// <summary>
    /// A list of PageParameter entities.
    /// </summary>
    public class PageParameterCollection : List<PageParameter>
    {
    }
}
