using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Admin users, their roles and permissions, and their two-factor tokens.
    /// </summary>
    public class UserService : IUserService
    {
        #region Users

        /// <summary>
        /// The admin user of a membership user, or null.
        /// </summary>
        public User GetUser(Guid aspnetUserId)
        {
            return DataAccess.QuerySingle(
                "SELECT user_id, aspnet_user_id, first_name, is_super_user, two_factor_auth_enabled FROM admin_user WHERE aspnet_user_id = @aspnetUserId",
                new { aspnetUserId },
                r => new User
                {
                    Id = r.Get<int>("user_id"),
                    AspnetUserId = r.Get<Guid?>("aspnet_user_id"),
                    FirstName = r.Get<string>("first_name"),
                    IsSupperUser = r.Get<bool>("is_super_user"),
                    TwoFactorAuthEnabled = r.Get<bool>("two_factor_auth_enabled")
                });
        }

        public void UpdateUserTwoFactorAuthStatus(int userId, bool enabled)
        {
            DataAccess.Execute("UPDATE admin_user SET two_factor_auth_enabled = @enabled WHERE user_id = @userId", new { userId, enabled });
        }

        #endregion

        #region Roles

        /// <summary>
        /// The user's enabled roles whose role is enabled.
        /// </summary>
        public UserRoleCollection GetEnableUserRoles(int userId)
        {
            UserRoleCollection roles = new UserRoleCollection();
            roles.AddRange(DataAccess.Query(
                "SELECT ur.user_id, ur.role_id, ur.site_id FROM user_role ur JOIN role r ON r.role_id = ur.role_id " +
                "WHERE ur.user_id = @userId AND ur.enabled AND r.enabled ORDER BY ur.user_role_id",
                new { userId },
                r => new UserRole { UserId = r.Get<int>("user_id"), RoleId = r.Get<int>("role_id"), SiteId = r.Get<int?>("site_id") }));
            return roles;
        }

        /// <summary>
        /// The enabled role mappings of the given Active Directory groups.
        /// </summary>
        public ADGroupRoleCollection GetUserADGroupRoleMappings(IEnumerable<string> domainUserGroups)
        {
            ADGroupRoleCollection mappings = new ADGroupRoleCollection();
            mappings.AddRange(DataAccess.Query(
                "SELECT domain_user_group, role_id, site_id FROM ad_group_role WHERE enabled AND domain_user_group = ANY(@groups) ORDER BY ad_group_role_id",
                new { groups = domainUserGroups.ToArray() },
                r => new ADGroupRole { DomainUserGroup = r.Get<string>("domain_user_group"), RoleId = r.Get<int>("role_id"), SiteId = r.Get<int?>("site_id") }));
            return mappings;
        }

        /// <summary>
        /// The roles that the Active Directory group mappings give, those whose role is enabled.
        /// </summary>
        public UserRoleCollection GetEnableADUserRoles(ADGroupRoleCollection adGroupRoles)
        {
            List<int> enabledRoleIds = DataAccess.Query(
                "SELECT role_id FROM role WHERE enabled AND role_id = ANY(@roleIds)",
                new { roleIds = adGroupRoles.Select(m => m.RoleId).ToArray() },
                r => r.Get<int>("role_id"));

            UserRoleCollection roles = new UserRoleCollection();
            roles.AddRange(adGroupRoles.Where(m => enabledRoleIds.Contains(m.RoleId)).Select(m => new UserRole { RoleId = m.RoleId, SiteId = m.SiteId }));
            return roles;
        }

        /// <summary>
        /// The operations of a subsystem that a role is allowed.
        /// </summary>
        public OperationCollection GetOperations(int roleId, int subsystemId)
        {
            OperationCollection operations = new OperationCollection();
            operations.AddRange(DataAccess.Query(
                "SELECT so.operation_id FROM role_to_subsystem_operation rso " +
                "JOIN subsystem_operation so ON so.subsystem_operation_id = rso.subsystem_operation_id " +
                "WHERE rso.role_id = @roleId AND so.subsystem_id = @subsystemId AND rso.enabled ORDER BY so.operation_id",
                new { roleId, subsystemId },
                r => new Operation { Id = r.Get<int>("operation_id") }));
            return operations;
        }

        #endregion

        #region Two-factor tokens

        /// <summary>
        /// The user's two-factor token, or null.
        /// </summary>
        public UserToken GetAuthTokenForUserByUserId(int userId)
        {
            return DataAccess.QuerySingle(
                "SELECT user_id, token, is_remember_me_enabled, last_authenticated_timestamp FROM user_token WHERE user_id = @userId",
                new { userId },
                r => new UserToken
                {
                    UserId = r.Get<int>("user_id"),
                    Token = r.Get<string>("token"),
                    IsRememberMeEnabled = r.Get<bool>("is_remember_me_enabled"),
                    LastAuthenticatedTimestamp = r.Get<DateTime?>("last_authenticated_timestamp")
                });
        }

        /// <summary>
        /// Adds or updates the user's token (one a user).
        /// </summary>
        public void SaveUserToken(UserToken userToken)
        {
            DataAccess.Execute(
                "INSERT INTO user_token (user_id, token, is_remember_me_enabled, last_authenticated_timestamp) " +
                "VALUES (@userId, @token, @rememberMe, @lastAuthenticated) ON CONFLICT (user_id) DO UPDATE SET token = EXCLUDED.token, " +
                "is_remember_me_enabled = EXCLUDED.is_remember_me_enabled, last_authenticated_timestamp = EXCLUDED.last_authenticated_timestamp",
                new { userId = userToken.UserId, token = userToken.Token, rememberMe = userToken.IsRememberMeEnabled, lastAuthenticated = userToken.LastAuthenticatedTimestamp });
        }

        public void DeleteUserAuthToken(int userId)
        {
            DataAccess.Execute("DELETE FROM user_token WHERE user_id = @userId", new { userId });
        }

        #endregion

        #region Countries and salutations

        /// <summary>
        /// The enabled countries by name.
        /// </summary>
        public CountryCollection GetEnabledCountries()
        {
            CountryCollection countries = new CountryCollection();
            countries.AddRange(DataAccess.Query(
                "SELECT country_id, country_name, iso_code, enabled FROM country WHERE enabled ORDER BY country_name",
                null,
                r => new Country { Id = r.Get<int>("country_id"), Name = r.Get<string>("country_name"), IsoCode = r.Get<string>("iso_code"), Enabled = r.Get<bool>("enabled") }));
            return countries;
        }

        public SalutationCollection GetSalutations()
        {
            SalutationCollection salutations = new SalutationCollection();
            salutations.AddRange(DataAccess.Query(
                "SELECT salutation_id, salutation_text FROM salutation ORDER BY salutation_id",
                null,
                r => new Salutation { Id = r.Get<int>("salutation_id"), Text = r.Get<string>("salutation_text") }));
            return salutations;
        }

        #endregion
    }
}
