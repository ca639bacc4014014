using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Operation entities.
    /// </summary>
    public class OperationCollection : List<Operation>
    {
    }
}
