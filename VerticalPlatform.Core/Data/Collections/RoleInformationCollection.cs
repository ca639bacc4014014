using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of RoleInformation entities.
    /// </summary>
    public class RoleInformationCollection : List<RoleInformation>
    {
    }
}
