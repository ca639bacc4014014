using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of PageType entities.
    /// </summary>
    public class PageTypeCollection : List<PageType>
    {
    }
}
