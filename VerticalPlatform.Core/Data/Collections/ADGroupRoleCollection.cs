using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ADGroupRole entities.
    /// </summary>
    public class ADGroupRoleCollection : List<ADGroupRole>
    {
    }
}
