using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An Active Directory group role mapping with its role.
    /// </summary>
    public class ADGroupRoleInformation
    {
        public ADGroupRole ADGroupRoleInfo { get; set; }

        public Role Role { get; set; }
    }
}
