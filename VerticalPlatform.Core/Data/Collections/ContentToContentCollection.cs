using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ContentToContent entities.
    /// </summary>
    public class ContentToContentCollection : List<ContentToContent>
    {
    }
}
