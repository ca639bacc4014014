using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentParameter entities.
    /// </summary>
    public class ContentParameterCollection : List<ContentParameter>
    {
    }
}
