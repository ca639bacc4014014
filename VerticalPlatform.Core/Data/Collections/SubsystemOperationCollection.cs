using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of SubsystemOperation entities.
    /// </summary>
    public class SubsystemOperationCollection : List<SubsystemOperation>
    {
    }
}
