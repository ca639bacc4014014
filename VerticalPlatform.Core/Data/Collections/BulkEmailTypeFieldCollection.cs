using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of BulkEmailTypeField entities.
    /// </summary>
    public class BulkEmailTypeFieldCollection : List<BulkEmailTypeField>
    {
    }
}
