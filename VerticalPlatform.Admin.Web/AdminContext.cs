using System.Linq;
using System.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace VerticalPlatform.Admin.Web
{
    /// <summary>
    /// The signed-in admin user, the user's roles and the chosen site, kept in the session.
    /// </summary>
    public class AdminContext
    {
        private const string SessionKey = "AdminContext";

        private readonly UserRoleCollection _roles;
        private readonly ADGroupRoleCollection _adGroupRoles;

        private AdminContext(User user, UserRoleCollection roles, ADGroupRoleCollection adGroupRoles)
        {
            LoggedUser = user;
            _roles = roles;
            _adGroupRoles = adGroupRoles;
        }

        #region Properties

        /// <summary>
        /// The session's context, or null when nobody signed in during this session.
        /// </summary>
        public static AdminContext Current
        {
            get
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext == null || httpContext.Session == null)
                {
                    return null;
                }

                return httpContext.Session[SessionKey] as AdminContext;
            }
        }

        public static bool IsSuperUser
        {
            get
            {
                AdminContext context = Current;
                return context != null && context.LoggedUser.IsSupperUser;
            }
        }

        /// <summary>
        /// The site chosen; null until one is.
        /// </summary>
        public Site Site { get; set; }

        public User LoggedUser { get; set; }

        public bool IsUserPasswordChangeRequired { get; set; }

        public int DaysLeftToChangePassword { get; set; }

        #endregion

        #region Methods

        public static void Create(User user, UserRoleCollection roles)
        {
            Create(user, roles, new ADGroupRoleCollection());
        }

        public static void Create(User user, UserRoleCollection roles, ADGroupRoleCollection adGroupRoles)
        {
            HttpContext.Current.Session[SessionKey] = new AdminContext(user, roles, adGroupRoles);
        }

        /// <summary>
        /// True for a super user, and for a user one of whose roles allows the operation in the subsystem. The roles that count
        /// are those for all sites and those for the chosen site (for any site while none is chosen).
        /// </summary>
        public static bool IsAuthorized(AdminSubsystem subsystem, AdminOperation operation)
        {
            AdminContext context = Current;
            if (context == null)
            {
                return false;
            }

            if (context.LoggedUser.IsSupperUser)
            {
                return true;
            }

            UserService userService = ServiceFactory.CreateService<UserService>();
            foreach (int roleId in context._roles.Where(r => context.Site == null || !r.SiteId.HasValue || r.SiteId == context.Site.Id).Select(r => r.RoleId).Distinct())
            {
                if (userService.GetOperations(roleId, (int)subsystem).Any(o => o.Id == (int)operation))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the user has a role for the site or for all sites.
        /// </summary>
        public static bool HasSiteRole(int siteId)
        {
            AdminContext context = Current;
            return context != null && context._roles.Any(r => !r.SiteId.HasValue || r.SiteId == siteId);
        }

        /// <summary>
        /// True when one of the user's Active Directory groups is mapped to a role for the site or for all sites.
        /// </summary>
        public static bool HasSiteADMapping(int siteId)
        {
            AdminContext context = Current;
            return context != null && context._adGroupRoles.Any(r => !r.SiteId.HasValue || r.SiteId == siteId);
        }

        #endregion
    }
}
