using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of User entities.
    /// </summary>
    public class UserCollection : List<User>
    {
    }
}
