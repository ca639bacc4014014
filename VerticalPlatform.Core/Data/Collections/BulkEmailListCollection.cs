using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of BulkEmailList entities.
    /// </summary>
    public class BulkEmailListCollection : List<BulkEmailList>
    {
    }
}
