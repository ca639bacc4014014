using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of UserRole entities.
    /// </summary>
    public class UserRoleCollection : List<UserRole>
    {
    }
}
