using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of UserAgent entities.
    /// </summary>
    public class UserAgentCollection : List<UserAgent>
    {
    }
}
