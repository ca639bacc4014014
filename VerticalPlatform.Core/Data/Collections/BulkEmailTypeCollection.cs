using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of BulkEmailType entities.
    /// </summary>
    public class BulkEmailTypeCollection : List<BulkEmailType>
    {
    }
}
