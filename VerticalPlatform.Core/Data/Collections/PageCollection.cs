using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Page entities.
    /// </summary>
    public class PageCollection : List<Page>
    {
    }
}
