using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of RoleToSubsystemOperation entities.
    /// </summary>
    public class RoleToSubsystemOperationCollection : List<RoleToSubsystemOperation>
    {
    }
}
