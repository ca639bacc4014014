using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An admin user with the roles given to the user.
    /// </summary>
    public class UserInformation
    {
        public User User { get; set; }

        public RoleInformationCollection Roles { get; set; }
    }
}
