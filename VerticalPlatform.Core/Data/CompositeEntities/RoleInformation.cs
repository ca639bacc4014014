using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A role with the user's assignment of it.
    /// </summary>
    public class RoleInformation
    {
        public Role Role { get; set; }

        public UserRole UserRole { get; set; }
    }
}
