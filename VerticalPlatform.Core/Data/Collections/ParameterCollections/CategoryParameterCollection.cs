using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities.Parameters;

namespace VerticalPlatform.Core.Data.Collections.ParameterCollections
{
    /// <summary>
    /// A list of CategoryParameter entities.
    /// </summary>
    public class CategoryParameterCollection : List<CategoryParameter>
    {
    }
}
