using System.Collections.Generic;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of ADGroupRoleInformation entities.
    /// </summary>
    public class ADGroupRoleInformationCollection : List<ADGroupRoleInformation>
    {
    }
}
