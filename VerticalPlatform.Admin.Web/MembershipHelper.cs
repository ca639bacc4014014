using System.Web.Security;

namespace VerticalPlatform.Admin.Web
{
    /// <summary>
    /// Membership tasks of the admin pages.
    /// </summary>
    public static class MembershipHelper
    {
        /// <summary>
        /// Creates an approved membership user; a WebException names the status when the provider refuses it (user name taken,
        /// password too weak ...).
        /// </summary>
        public static MembershipUser CreateMembershipUser(string userName, string password, string email)
        {
            MembershipCreateStatus status;
            MembershipUser user = Membership.CreateUser(userName, password, email, null, null, true, out status);
            if (status != MembershipCreateStatus.Success)
            {
                throw new WebException(status.ToString());
            }

            return user;
        }
    }
}
