using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of Role entities.
    /// </summary>
    public class RoleCollection : List<Role>
    {
    }
}
